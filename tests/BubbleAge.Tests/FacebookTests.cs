/*
 * Drives the Facebook side of the game end to end. A player boots as a Facebook or a mobile user,
 * then the tests tap the game's buttons and watch the test Facebook, the device's saved properties
 * and the game models. Helpers build the map objects the scenes would hold (gift button, level
 * node), record the URLs Facebook dialogs complete with, and query the graph. With these a test
 * can follow a gift from request to acceptance and back, an invite to its recipients, or a friend
 * row to its downloaded photo. Each test waits with Driver.RunUntil, since requests finish over
 * later frames.
 */
using System.Collections.Generic;
using Prime31;
using UnityEngine;
using Xunit;
using static BubbleAgeHost;

// Facebook and friends, tried as a new user would: the Facebook stand-in starts with no session, the game with no account.
public class FacebookTests
{
	/// <summary>
	/// The player's own Facebook id and a friend's, as the local server knows them.
	/// </summary>
	const string ME = "100000000000001", ANNA = "100000000000002";

	// A first start: the new user picks facebookBtn or mobileBtn on UserTypeChoose, then the boot chain runs to the map.
	static BubbleAgeHost Start(string choice)
	{
		// The first day's daily bonus popup is collected and waited out, so each test starts on
		// the bare map.
		BubbleAgeHost host = GameFixture.Boot(choice, new BubbleAgeHost());
		host.Tap(Find<DailyBonusPopup>().transform.Find("collectBtn").gameObject);
		Assert.True(Driver.RunUntil(() => Find<DailyBonusPopup>() == null));
		return host;
	}

	static PersistentData Device(BubbleAgeHost host)
	{
		return host.MainObject.GetComponent<PersistentData>();
	}

	// The map HUD's gift button, as the map scene holds it.
	static GiftHUDSetup GiftButton()
	{
		// The button is built inactive and only activated after giftValue is set, so its start-up
		// code finds the text; the step lets that start-up run.
		GameObject button = new GameObject("giftBtn");
		button.transform.position = new Vector3(-6f, 4f, 0f);
		button.SetActive(false);
		button.AddComponent<Button>();
		GiftHUDSetup hud = button.AddComponent<GiftHUDSetup>();
		hud.giftValue = new GameObject("giftValue").AddComponent<TextMesh>();
		button.SetActive(true);
		Driver.Step();
		return hud;
	}

	// The URLs the Facebook dialogs complete with, from now on.
	static List<string> Dialogs()
	{
		List<string> urls = new List<string>();
		// The handler is added to a static event and stays there, so every dialog completed later
		// in the test adds its URL.
		FacebookManager.dialogCompletedWithUrlEvent += urls.Add;
		return urls;
	}

	static JsonObject Graph(string path)
	{
		object answer = null;
		// The callback stores the result, or the error when there is no result. The loop steps
		// until one of them arrives, and an answer that is not a JsonObject comes back as null.
		Facebook.instance.graphRequest(path, (error, result) => answer = result ?? error);
		Assert.True(Driver.RunUntil(() => answer != null));
		return answer as JsonObject;
	}

	// Logs in through the Facebook_Connection_popup that the gift button opens without a session; the mobile player merges.
	static void ConnectThroughPopup(BubbleAgeHost host)
	{
		// With no Facebook session the gift button opens the connection popup instead of the
		// gifts. Its connectBtn logs in, and the wait lasts until the saved id is the player's and
		// the restart's popups are done.
		host.Tap(GiftButton().gameObject);
		FacebookConnectionPopup popup = Find<FacebookConnectionPopup>();
		Assert.NotNull(popup);
		host.Tap(popup.transform.Find("connectBtn").gameObject);
		Assert.True(Driver.RunUntil(() => ME.Equals(Device(host).GetProperty("facebook_id")) && Find<StartPopups>() == null && Find<FacebookConnectionPopup>() == null, 60f));
	}

	[Fact]
	public void ANewUserChoosingFacebookPlaysAsTheFacebookPlayerWithRandomFriends()
	{
		using (BubbleAgeHost host = Start("facebookBtn"))
		{
			Assert.True(FacebookAndroid.isSessionValid());
			Assert.Equal(ME, Device(host).GetProperty("facebook_id"));
			Assert.Equal(true, Device(host).GetProperty("merge"));
			// Choosing Facebook saves the id and the merge flag, and makes the Facebook id the
			// game's user id.
			Assert.Equal(ME, GameFixture.User.Id);

			// UpdateRandomFriends: the server's Facebook players, from its XML
			GameModel game = GameFixture.Game;
			Assert.True(Driver.RunUntil(() => game.RandomFriends != null));
			RandomFriend anna = game.RandomFriends.Find(f => f.id == ANNA);
			Assert.Equal("Anna Friend", anna.name);
			// A friend's photo is the local server's picture URL for that friend's id.
			Assert.Equal(host.Server.BaseUrl + "/" + ANNA + "/picture", anna.photo);
			// The player is left out of their own random friends.
			Assert.DoesNotContain(game.RandomFriends, f => f.id == ME);
		}
	}

	[Fact]
	public void TheConnectionPopupMergesTheMobilePlayerIntoTheFacebookOneAndStartsAgain()
	{
		using (BubbleAgeHost host = Start("mobileBtn"))
		{
			string mobileId = (string)Device(host).GetProperty("mobile_id");
			int scenes = host.LoadedScenes.Count;
			ConnectThroughPopup(host);

			Assert.Equal(true, Device(host).GetProperty("merge"));
			Assert.True(host.LoadedScenes.Count > scenes);
			Assert.Equal(ME, GameFixture.User.Id);
			// The mobile id differs from the Facebook one, so a user id equal to ME shows the game
			// now plays as the Facebook account.
			Assert.NotEqual(mobileId, ME);
		}
	}

	[Fact]
	public void ALoginTheUserDeclinesShowsTheErrorAndEndsTheSpinner()
	{
		using (BubbleAgeHost host = Start("mobileBtn"))
		{
			// The test Facebook refuses the next login, as a user declining it would.
			FacebookAndroid.testLoginDeclined = true;
			GameObject popup = GameFixture.Show("Facebook_Connection_popup", false);
			host.Tap(popup.transform.Find("connectBtn").gameObject);

			Assert.True(Driver.RunUntil(() => Find<InfoPopup>() != null && Find<InfoPopup>().gameObject.activeSelf));
			Assert.Equal("Error", Find<InfoPopup>().titleText.text);
			Assert.False(FacebookAndroid.isSessionValid());
			// No loader clone under the popup means the spinner added for the login was taken away
			// after the failure.
			Assert.Null(popup.transform.Find("loader(Clone)"));
		}
	}

	[Fact]
	public void LoggingOutForgetsTheAccountAndAsksTheNewUserAgain()
	{
		using (BubbleAgeHost host = Start("facebookBtn"))
		{
			GameObject popup = GameFixture.Show("Facebook_Logout_popup", false);
			host.Tap(popup.transform.Find("connectBtn").gameObject);

			Assert.True(Driver.RunUntil(() => Find<UserTypeChoose>() != null));
			Assert.False(FacebookAndroid.isSessionValid());
			Assert.Null(Device(host).GetProperty("facebook_id"));
			// Logging out clears both the Facebook id and the installed flag, and the account
			// choice is shown again.
			Assert.Null(Device(host).GetProperty("installed"));
		}
	}

	// Friends' gifts reach the player; a new start (ReInitGame) reads them (CheckGifts); the gift button opens their rows.
	static GiftPopup OpenGifts(BubbleAgeHost host, out GiftHUDSetup hud, params string[] gifts)
	{
		// Each gift name becomes a request to the player whose data is JSON; for "paint" that is
		// {"gift":"paint","qty":1}. The requests are only read when ReInitGame runs CheckGifts,
		// hence the wait for as many received gifts as names given.
		foreach (string gift in gifts)
			FacebookAndroid.showDialog("apprequests", new Dictionary<string, string> { { "to", ME }, { "data", "{\"gift\":\"" + gift + "\",\"qty\":1}" } });
		host.MainObject.AddComponent<ReInitGame>().Launch();
		Assert.True(Driver.RunUntil(() => GameFixture.Game.GiftsRecived.Count == gifts.Length && Find<StartPopups>() == null, 60f));
		hud = GiftButton();
		host.Tap(hud.gameObject);
		Driver.Step();
		return Find<GiftPopup>();
	}

	[Fact]
	public void AGiftIsCountedAcceptedOnceThenSentBack()
	{
		using (BubbleAgeHost host = Start("facebookBtn"))
		{
			GameModel game = GameFixture.Game;
			GiftHUDSetup hud;
			GiftPopup popup = OpenGifts(host, out hud, "paint");
			// The button's count is the number of received gifts, one here.
			Assert.Equal("1", hud.giftValue.text);
			GiftMessageSlot slot = popup.messageSlots[0];
			Assert.True(slot.gameObject.activeSelf);
			Assert.False(popup.messageSlots[1].gameObject.activeSelf);
			Assert.Equal("Accept", slot.btnText.text);

			// accept: the server adds it, the request goes, one more paint here; the row now offers to send one back
			int paint = game.getItem("paint").quantity;
			// Accepting deletes the request on Facebook, so the player's request list empties, and
			// it adds one paint to the inventory.
			host.Tap(slot.greenButton);
			Assert.True(Driver.RunUntil(() => ((JsonArray)Graph("me/apprequests")["data"]).Count == 0));
			Assert.Equal(paint + 1, game.getItem("paint").quantity);
			Assert.Equal("Send", slot.btnText.text);
			// The gift stays in the list, flagged for sending back, and the row's label turns to
			// Send.
			Assert.True(game.GiftsRecived[0].resendGift);

			// send back: a new request to the sender, the row goes and the count with it
			host.Tap(slot.greenButton);
			// These gifts were sent from the player's own account, whose sender name is the local
			// player. So the returned gift lands in the player's own requests, making one.
			Assert.True(Driver.RunUntil(() => ((JsonArray)Graph("me/apprequests")["data"]).Count == 1));
			Assert.Empty(game.GiftsRecived);
			Assert.False(slot.gameObject.activeSelf);
			Assert.Equal("0", hud.giftValue.text);
		}
	}

	[Fact]
	public void AfterASendBackTheRowsLeftDoWhatTheirLabelsSay()
	{
		using (BubbleAgeHost host = Start("facebookBtn"))
		{
			GiftPopup popup = OpenGifts(host, out _, "paint", "shock");
			GiftMessageSlot first = popup.messageSlots[0];
			// Both gifts are accepted first, and the request list empties once both acceptances
			// are through.
			host.Tap(first.greenButton);
			host.Tap(popup.messageSlots[1].greenButton);
			Assert.True(Driver.RunUntil(() => ((JsonArray)Graph("me/apprequests")["data"]).Count == 0));

			// paint is sent back: shock, accepted, moves up and still offers to be sent back
			host.Tap(first.greenButton);
			// Sending paint back removes its row and shock moves up into the first slot. Since
			// shock was already accepted, its label must read Send, not Accept.
			Driver.Step();
			Assert.Equal("shock", first.GiftName);
			Assert.Equal("Send", first.btnText.text);
			host.Tap(first.greenButton);
			// Both gifts sent back to the player's own account now make two requests.
			Assert.True(Driver.RunUntil(() => ((JsonArray)Graph("me/apprequests")["data"]).Count == 2));
			Assert.Empty(GameFixture.Game.GiftsRecived);
		}
	}

	[Fact]
	public void ALevelNodeSendsAFriendALife()
	{
		using (BubbleAgeHost host = Start("facebookBtn"))
		{
			// A map level node as the map scene holds it: a Button, the levelId text, stars, and a
			// photo frame holding the getLive button. It is built inactive so MapLevelSetup starts
			// with its level and friend already set.
			GameObject node = new GameObject("Level 1");
			node.SetActive(false);
			node.AddComponent<Button>();
			new GameObject("levelId").AddComponent<TextMesh>().transform.parent = node.transform;
			new GameObject("stars").transform.parent = node.transform;
			GameObject frame = new GameObject("photoFrame");
			frame.transform.parent = node.transform;
			GameObject getLive = new GameObject("getLive");
			getLive.AddComponent<Button>();
			getLive.transform.parent = frame.transform;
			getLive.transform.position = new Vector3(0f, 1f, 0f);
			MapLevelSetup setup = node.AddComponent<MapLevelSetup>();
			setup.level = 1;
			setup.friendFacebookId = ANNA;
			node.SetActive(true);
			Driver.Step();

			List<string> dialogs = Dialogs();
			host.Tap(getLive);
			Assert.True(Driver.RunUntil(() => dialogs.Count == 1));
			// The getLive button hides once the life is sent.
			Assert.False(getLive.activeSelf);
			// The completed dialog's URL carries the new request id after "request=" up to the
			// next "&"; for example "...request=12&..." gives "12".
			string requestId = dialogs[0].Split("request=")[1].Split('&')[0];
			// A request for one recipient is read as the request id, an underscore and the
			// recipient's id. Its data field is JSON naming the gift, a life.
			JsonObject request = Graph(requestId + "_" + ANNA);
			Assert.Equal("life", ((Dictionary<string, object>)MiniJSON.Json.Deserialize((string)request["data"]))["gift"]);
		}
	}

	// The invite buttons ask Facebook for one request to all the random friends (UpdateRandomFriends' list).
	static void AssertInvitesTheRandomFriends(BubbleAgeHost host, GameObject button)
	{
		GameModel game = GameFixture.Game;
		Assert.True(Driver.RunUntil(() => game.RandomFriends != null));
		List<string> dialogs = Dialogs();
		host.Tap(button);
		Assert.True(Driver.RunUntil(() => dialogs.Count == 1));
		// n occurrences of "&to" split the URL into n+1 pieces, so this counts one recipient
		// parameter per random friend.
		Assert.Equal(game.RandomFriends.Count, dialogs[0].Split("&to").Length - 1);
		// Each friend's id must appear after an equals sign somewhere in the URL.
		game.RandomFriends.ForEach(friend => Assert.Contains("=" + friend.id, dialogs[0]));
	}

	[Fact]
	public void AnAreaInvitesTheRandomFriendsAndCloses()
	{
		using (BubbleAgeHost host = Start("facebookBtn"))
		{
			GameObject popup = (GameObject)Object.Instantiate(Resources.Load("Prefabs/UnlockArea"));
			Driver.Step();
			// The invite button sits under the area's disabled slot 5. After the invite the area
			// popup closes itself, and == null holds for a destroyed engine object.
			AssertInvitesTheRandomFriends(host, popup.transform.Find("slot_5/_image_disabled/_invite").gameObject);
			Driver.Step();
			Assert.True(popup == null);
		}
	}

	[Fact]
	public void ThePreLevelPopupInvitesTheRandomFriends()
	{
		using (BubbleAgeHost host = Start("facebookBtn"))
		{
			Assert.True(Driver.RunUntil(() => GameFixture.Game.RandomFriends != null));
			GameObject popup = GameFixture.Show("PreLevel_popup", 1);
			AssertInvitesTheRandomFriends(host, popup.transform.Find("inviteAll").gameObject);
		}
	}

	// The high-score rows: name, score and the photo fetched from the server stand-in.
	static void AssertFriendRow(BubbleAgeHost host, FriendSlot row, string name, string score, string id)
	{
		Assert.Equal(name, row.Name);
		Assert.Equal(score, row.score);
		Renderer photo = row.transform.Find("photo").renderer;
		Assert.True(Driver.RunUntil(() => photo.material.mainTexture != null));
		Assert.Equal(host.Server.BaseUrl + "/" + id + "/picture", photo.material.mainTexture.name);
	}

	[Fact]
	public void ANewFacebookPlayerHasTheirFriendsFromTheFirstStart()
	{
		using (BubbleAgeHost host = Start("facebookBtn"))
		{
			// A new Facebook player has the server's three friends at once, without going through
			// the connection popup.
			Assert.Equal(3, GameFixture.User.Friends.Count);
			PreLevelPopup preLevel = GameFixture.Show("PreLevel_popup", 1).GetComponent<PreLevelPopup>();
			AssertFriendRow(host, preLevel.friendSlotArray[0], "Anna", "2,600", ANNA);
		}
	}

	[Fact]
	public void FriendsScoresAndPhotosShowInThePreLevelAndResultPopups()
	{
		using (BubbleAgeHost host = Start("mobileBtn"))
		{
			ConnectThroughPopup(host);
			PreLevelPopup preLevel = GameFixture.Show("PreLevel_popup", 1).GetComponent<PreLevelPopup>();
			// The rows run from the highest score down, 2,600 then 2,500, with the player in slot
			// 3 at 0.
			AssertFriendRow(host, preLevel.friendSlotArray[0], "Anna", "2,600", ANNA);
			AssertFriendRow(host, preLevel.friendSlotArray[1], "Carl", "2,500", "100000000000004");
			AssertFriendRow(host, preLevel.friendSlotArray[3], "Local", "0", ME);
			host.Tap(preLevel.exitBtn);
			// Ben's scores reach level 2 and no further: he has his row there too
			preLevel = GameFixture.Show("PreLevel_popup", 2).GetComponent<PreLevelPopup>();
			AssertFriendRow(host, preLevel.friendSlotArray[2], "Ben", "1,200", "100000000000003");
			host.Tap(preLevel.exitBtn);

			PopupManager popups = host.MainObject.GetComponent<PopupManager>();
			// The first pass shows the result at the level the player is on, the second at level 2
			// after CurrentLevel is set. So Ben's row shows his score for each: 1,700, then 1,200.
			foreach (string score in new[] { "1,700", "1,200" })
			{
				GameObject result = popups.CreatePopup("Result_popup");
				// The result data is set before ShowPopup, as the popup's input.
				result.GetComponent<ResultPopup>().resultData = new ResultData { result = true, stars = 3, goldWon = 10, currentLevelScore = 3000 };
				popups.ShowPopup(result);
				Driver.Step();
				AssertFriendRow(host, result.GetComponent<ResultPopup>().friendSlotArray[2], "Ben", score, "100000000000003");
				popups.HideLastPopup();
				GameFixture.User.CurrentLevel = 2;
			}
		}
	}
}
