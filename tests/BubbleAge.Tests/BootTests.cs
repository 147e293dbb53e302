/*
 * Runs the whole start of the game on a BubbleAgeHost against the local server and checks the boot
 * chain's order from the task names the game logs. It then checks what the player sees: the
 * scenes, the saved Facebook id and the daily bonus. On a second start the same day it checks that
 * gifts are read from Facebook requests and no bonus is given. Console output is captured around
 * each run so the log can be searched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The boot chain on the example's own set-up (BubbleAgeHost), against the server stand-in.
public class BootTests
{
	/// <summary>
	/// The task names in the order the boot chain must log them.
	/// </summary>
	static readonly string[] CHAIN = { "APIConfigRemote", "InitStats", "LangDetermination", "FacebookInitalization", "CheckUserRemote",
		"CheckFacebook", "UpdateRandomFriends", "CheckGifts", "InitGameRemote", "SetupGameRemote", "CheckPayments", "SceneChange", "StartPopups" };

	// What the game logs while it runs.
	static string Log(Action run)
	{
		// Console.Out is swapped for a StringWriter while run works and one more frame steps. It
		// is put back in finally so a failing run does not leave the console captured.
		StringWriter log = new StringWriter();
		TextWriter stdout = Console.Out;
		Console.SetOut(log);
		try
		{
			run();
			Driver.Step();
		}
		finally
		{
			Console.SetOut(stdout);
		}
		return log.ToString();
	}

	// The example's start, up to the map, the new player choosing a Facebook account (maybe with a language saved by an earlier run); returns the game's log.
	static string Boot(BubbleAgeHost host, string language = null)
	{
		return Log(() => GameFixture.Boot("facebookBtn", host, language));
	}

	[Fact]
	public void BootChainRunsToTheMapAndTheDailyBonusIsCollected()
	{
		using (BubbleAgeHost host = new BubbleAgeHost())
		{
			string log = Boot(host, "de");

			List<string> tasks = new List<string>();
			foreach (string line in log.Split('\n'))
			{
				// 19 is the length of "TaskManager:: task ", so the rest of the line is the task's
				// name.
				if (line.StartsWith("TaskManager:: task ")) tasks.Add(line.Substring(19).Trim());
			}
			Assert.Equal(CHAIN, tasks);
			Assert.Equal(new[] { "Bootstrap", "Loader", "Map" }, host.LoadedScenes);
			Assert.Equal("100000000000001", host.MainObject.GetComponent<PersistentData>().GetProperty("facebook_id"));

			GameModel game = GameFixture.Game;
			ConfigModel config = GameFixture.Config;
			UserModel user = GameFixture.User;
			Assert.Equal("de", game.currentLang);
			// Random friends and mobile products arrive through later requests, so frames are
			// stepped for up to 10 seconds until both are in.
			Assert.True(Driver.RunUntil(() => game.RandomFriends != null && config.mobileProducts.Count > 0, 10f));
			Assert.NotEmpty(game.RandomFriends);
			Assert.True(config.isBillingSupported);

			DailyBonusPopup popup = BubbleAgeHost.Find<DailyBonusPopup>();
			Assert.Equal(1, popup.currentDay);
			// The first day's popup shows the coins for the day plus the daily bonus as one
			// figure.
			int bonus = config.appConfig.CoinsForDay + config.appConfig.DailyBonus;
			Assert.Equal(bonus.ToString(), popup.transform.FindChild("bonusText").GetComponent<TextMesh>().text);

			int coins = user.Coins;
			host.Tap(popup.transform.FindChild("collectBtn").gameObject);
			Driver.Run(30);
			// A destroyed engine object compares equal to null. The coins then match both on the
			// device and on the server, which is index 0 of ServerCurrency.
			Assert.True(popup == null);
			Assert.Equal(coins + bonus, user.Coins);
			Assert.Equal(user.Coins, GameFixture.ServerCurrency()[0]);
		}
	}

	[Fact]
	public void GiftRequestsAreReadAndTheSameDayBringsNoDailyBonus()
	{
		using (BubbleAgeHost host = new BubbleAgeHost())
		{
			Boot(host);
			FacebookAndroid.showDialog("apprequests", new Dictionary<string, string> {
				{ "to", "100000000000001" }, { "message", "A gift" }, { "data", "{\"gift\":\"life\",\"qty\":1}" } });
			FacebookAndroid.showDialog("apprequests", new Dictionary<string, string> { { "to", "100000000000001" }, { "message", "Come and play" } });

			// as FacebookConnectionPopup starts the game again for a player already joined
			PopupManager popups = host.MainObject.GetComponent<PopupManager>();
			// ReInitGame starts the chain again while the popup queue is reset and emptied, as the
			// connection popup does. Five scenes and no StartPopups left mean the second boot has
			// finished.
			host.MainObject.AddComponent<ReInitGame>().Launch();
			popups.Reset();
			popups.RemoveAll();
			string log = Log(() => Assert.True(Driver.RunUntil(() => host.LoadedScenes.Count == 5 && host.MainObject.GetComponent<StartPopups>() == null, 30f)));

			// The same day gives zero bonus days, so no DailyBonusPopup appears. Only the request
			// carrying gift data becomes a gift; the plain invitation does not.
			Assert.Contains("-->> bonusDays=0", log);
			Assert.Null(BubbleAgeHost.Find<DailyBonusPopup>());
			GiftRecived gift = Assert.Single(GameFixture.Game.GiftsRecived);
			Assert.Equal("life", gift.label);
			Assert.Equal(1, gift.quantity);
			Assert.Equal("Local Player", gift.senderName);
			Assert.Equal("100000000000001", gift.reciverId);
		}
	}
}
