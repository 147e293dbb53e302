/*
 * Drives the game's popups through the GameFixture helpers. Each test boots or goes to the map,
 * then shows or finds a popup and taps its named children. It advances frames with Driver, then
 * checks user, game and server state. Some taps are checked with no frame step. Closing or
 * replacing a popup is stepped first, so Unity's overloaded equality reports the destroyed object
 * as null.
 */
using UnityEngine;
using Xunit;
using static GameFixture;

public class PopupTests
{
	[Fact]
	public void DailyBonusBuyBoosterCollectsTheBonusThenOffersTheCoinsBooster()
	{
		// Boot leaves the daily bonus popup up, which the Find below needs.
		Boot();
		// Coins are read before the tap, so the check below measures only what the bonus adds.
		int coins = User.Coins;
		GameObject bonus = BubbleAgeHost.Find<DailyBonusPopup>().gameObject;
		Tap(bonus, "buyBtn");
		// One step lets the bonus popup close and the booster offer open in its place.
		Driver.Step();

		BuyBoosterPopup offer = BubbleAgeHost.Find<BuyBoosterPopup>();
		Assert.True(bonus == null);
		// The credit is the daily bonus plus the coins for the day. With 100 coins, DailyBonus 50
		// and CoinsForDay 20, the test expects 170.
		Assert.Equal(coins + Config.appConfig.DailyBonus + Config.appConfig.CoinsForDay, User.Coins);
		Assert.Equal(Game.GetText("powerup_coins"), Text(offer.gameObject, "boosterNameText"));
		// The price text is the item's integer price through plain ToString, so there is no
		// thousands separator here.
		Assert.Equal(Game.getItem("coins").price.ToString(), Text(offer.gameObject, "boosterPrizeText"));

		// the loader's spinner turns by its speed a second, whatever the frame's length
		SpinnerLoader loader = offer.GetComponent<SpinnerLoader>();
		loader.Show();
		Driver.Step(0.1f);
		// Compared to two decimals. A speed of 360 over 0.1 s gives 36 degrees. Unity reports
		// eulerAngles.z within 0 to 360, so the check holds only while rotateSpeed × 0.1 stays in
		// that range.
		Assert.Equal(loader.rotateSpeed * 0.1f, offer.transform.Find("loader(Clone)/spinner").eulerAngles.z, 2);
	}
}

public class PreLevelTests
{
	// a player who has reached level 3: the first two pre-level power-ups (precision, girl) are open to them
	static GameObject PreLevel(int level)
	{
		ToMap();
		// MaxLevel is set before Show, so the popup is built for a player at level 3.
		User.MaxLevel = 3;
		return Show("PreLevel_popup", level);
	}

	static PowerUpSlot Slot(GameObject popup, int i)
	{
		// Slots are named from 1, so valid indexes here are 1 to 3.
		return popup.transform.Find("slot_" + i).GetComponent<PowerUpSlot>();
	}

	[Fact]
	public void PreLevelListsThePlayerAndTakesPowerUpsIntoSlotsForCoinsUntilTappedBack()
	{
		GameObject popup = PreLevel(2);
		int coins = User.Coins;
		// Listening starts before any tap, so every coins update from the purchases is counted.
		var heard = Listen("CoinsUpdateEvent");
		Assert.Equal("2", Text(popup, "levelNumberTxt"));
		Assert.Equal("PLAYER", Text(popup, "friend_1/nameText"));
		Assert.Equal(Game.GetText("mobile_cwfacebook"), Text(popup, "friend_6/nameText"));
		// Only friend_1 and friend_6 are checked: the player by name, and a connect entry at
		// position 6.
		Assert.Equal("6", Text(popup, "friend_6/positionText"));

		Tap(popup, "precision");
		Tap(popup, "girl");
		// "holes" is not open at MaxLevel 3, so this tap fills no slot and charges nothing. Slot 3
		// stays empty and only two coin events arrive.
		Tap(popup, "holes");
		Driver.Step();
		Assert.Equal("precision", Slot(popup, 1).powerUpName);
		Assert.Equal("girl", Slot(popup, 2).powerUpName);
		Assert.True(Slot(popup, 3).isEmpty);
		Assert.Equal(coins - Game.getItem("precision").price - Game.getItem("girl").price, User.Coins);
		// While taken, precision's quantity reads 3.
		Assert.Equal(3, Game.getItem("precision").quantity);
		Assert.Equal(2, heard.Count);

		// Tapping a filled slot hands the power-up back with no frame step. The next slot's
		// power-up moves up into slot 1, and precision's quantity drops to 0.
		Tap(popup, "slot_1");
		Assert.Equal("girl", Slot(popup, 1).powerUpName);
		Assert.True(Slot(popup, 2).isEmpty);
		Assert.Equal(0, Game.getItem("precision").quantity);
	}

	[Fact]
	public void PreLevelExitGivesBackTheCoinsOfThePowerUpsTaken()
	{
		GameObject popup = PreLevel(2);
		int coins = User.Coins;
		Tap(popup, "precision");
		// Exit while precision is still slotted. The test expects its price refunded, so coins end
		// at the starting value.
		Tap(popup, "exitBtn");
		Driver.Step();
		Assert.True(popup == null);
		Assert.Equal(coins, User.Coins);
		Assert.Equal(0, Game.getItem("precision").quantity);
	}

	[Fact]
	public void EmptyingABoughtSlotGivesItsCoinsBack()
	{
		GameObject popup = PreLevel(2);
		int coins = User.Coins;
		var heard = Listen("CoinsUpdateEvent");
		Tap(popup, "precision");
		Tap(popup, "girl");
		Tap(popup, "slot_1");
		Driver.Step();
		Assert.Equal(coins - Game.getItem("girl").price, User.Coins);
		// Three events: the two purchases and the refund for emptying slot 1. Only girl's price is
		// still spent.
		Assert.Equal(3, heard.Count);
		Tap(popup, "exitBtn");
		Driver.Step();
		Assert.Equal(coins, User.Coins);
		// Index 0 of ServerCurrency is coins and index 1 is cash. After exit the server also holds
		// the starting coins.
		Assert.Equal(coins, ServerCurrency()[0]);

		// an owned power-up taken and tapped back stays owned
		Game.getItem("girl").quantity = 2;
		// Show is called directly, without the PreLevel helper, so MaxLevel stays as set above.
		popup = Show("PreLevel_popup", 2);
		Tap(popup, "girl");
		Tap(popup, "slot_1");
		Assert.Equal(2, Game.getItem("girl").quantity);
		Tap(popup, "exitBtn");
		Driver.Step();
		Assert.Equal(2, Game.getItem("girl").quantity);
		Assert.Equal(coins, User.Coins);
	}

	[Fact]
	public void PreLevelPlayPaysThePowerUpsOnTheServerAndStartsTheLevel()
	{
		GameObject popup = PreLevel(2);
		int coins = User.Coins;
		double lives = Game.lives;
		Tap(popup, "precision");
		Tap(popup, "playBtn");
		// Play waits up to 10 s for the Game scene to load.
		Assert.True(Driver.RunUntil(() => Host.LoadedScenes.Contains("Game"), 10f));
		Assert.Equal(2, User.CurrentLevel);
		// Starting a level spends one life. Lives is a double, so it is compared to two decimals.
		Assert.Equal(lives - 1, Game.lives, 2);
		// The server is charged for precision only once the level is played.
		Assert.Equal(coins - Game.getItem("precision").price, ServerCurrency()[0]);
	}
}

public class MessagePopupTests
{
	[Fact]
	public void TutorialPagesThroughItsTextsOnTapsThenCloses()
	{
		ToMap();
		// The tutorial id comes from the config for level 3. Page texts are keyed
		// "tut_<id>_<page>", starting at page 1.
		int tutorial = Config.appConfig.chceckTutorialStatus(3);
		GameObject popup = Show("Tutorial_popup", tutorial);
		Assert.Equal(Game.GetText("tut_" + tutorial + "_1"), Text(popup, "tutorialText"));
		Tap(popup, "tutorialText");
		Assert.Equal(Game.GetText("tut_" + tutorial + "_2"), Text(popup, "tutorialText"));
		Tap(popup, "tutorialText");
		// A third tap with no step between closes the popup.
		Tap(popup, "tutorialText");
		Assert.True(popup == null);
	}

	[Fact]
	public void StarsRewardTellsTheChestsAndUnlocksThemOnceClosed()
	{
		ToMap();
		var heard = Listen("ChestUnlockEvent");
		GameObject popup = Popups.CreatePopup("StarsReward_popup");
		StarsRewardsPopup rewards = popup.GetComponent<StarsRewardsPopup>();
		// chestToOpen and starsNumber are set between CreatePopup and ShowPopup, so the popup has
		// them when shown.
		rewards.chestToOpen = 2;
		rewards.starsNumber = 12;
		Popups.ShowPopup(popup);
		Driver.Step();
		Assert.Contains("12", Text(popup, "descriptionText"));
		Tap(popup, "closeBtn");
		Driver.Step();
		Assert.True(popup == null);
		// Exactly one unlock event is expected, carrying chest 2, and only after closing.
		Assert.Equal(2, ((UnlockChestEvent)Assert.Single(heard)).chestToUnclock);
	}
}

public class SettingsTests
{
	// the level's sounds and the background music on the scene's camera, as the map and game scenes hold them
	static AudioSource[] Sounds()
	{
		// Music sits on the main camera and the click in SoundsArray.LvlSounds. The returned array
		// is [music, click].
		AudioSource music = Camera.main.gameObject.AddComponent<AudioSource>();
		AudioSource click = new GameObject("click").AddComponent<AudioSource>();
		Camera.main.gameObject.AddComponent<SoundsArray>().LvlSounds = new AudioSource[] { click };
		return new AudioSource[] { music, click };
	}

	[Fact]
	public void MapSettingsTurnSoundsAndMusicOffAndOnAndMailTheFeedback()
	{
		ToMap();
		AudioSource[] sounds = Sounds();
		Tap(Scene("MapHUD"), "settingsBtn");
		Driver.Step();
		GameObject popup = BubbleAgeHost.Find<GameSettingsPopup>().gameObject;
		PersistentData device = Host.MainObject.GetComponent<PersistentData>();
		Assert.Equal("Id: " + User.Id, Text(popup, "idText"));

		// The sounds button sets the static mute, disables the click source, flips the button
		// sprite and stores sounds_status as false. Music is untouched until MusicBtn.
		Tap(popup, "soundsBtn");
		Assert.True(SoundsArray.isMute);
		Assert.False(sounds[1].enabled);
		Assert.True(popup.transform.Find("soundsBtn").GetComponent<ButtonSoundSprite>().isMute);
		Assert.Equal(false, device.GetProperty("sounds_status"));
		Tap(popup, "MusicBtn");
		Assert.False(sounds[0].enabled);
		Assert.Equal(false, device.GetProperty("music_status"));
		// A second tap turns sounds back on and stores true. Music stays off.
		Tap(popup, "soundsBtn");
		Assert.True(sounds[1].enabled);
		Assert.Equal(true, device.GetProperty("sounds_status"));

		System.IO.TextWriter console = System.Console.Out;
		System.IO.StringWriter log = new System.IO.StringWriter();
		// Console output is swapped for a StringWriter around the feedback tap, then restored at
		// once so later output reaches the real console. The tap is expected to write a line with
		// this subject.
		System.Console.SetOut(log);
		Tap(popup, "feedbackBtn");
		System.Console.SetOut(console);
		Assert.Contains("Feedback - Bubble Age - Android - Mobile - ", log.ToString());

		Tap(popup, "closeBtn");
		Driver.Step();
		Assert.True(popup == null);
	}

	[Fact]
	public void GameSettingsExitAsksFirstThenLeavesTheLevelForTheMap()
	{
		ToMap();
		// Same camera audio set-up as the map test.
		Sounds();
		GameObject hud = Scene("GameHUD");
		Tap(hud, "settingsBtn");
		Tap(BubbleAgeHost.Find<GameSettingsPopup>().gameObject, "exitBtn");
		Driver.Step();
		GameObject exit = BubbleAgeHost.Find<ExitLevelPopup>().gameObject;
		Assert.Equal(Game.GetText("info_exit"), Text(exit, "descriptionText"));
		// Resume closes the exit prompt and keeps the level.
		Tap(exit, "resumeBtn");
		Driver.Step();
		Assert.True(exit == null);

		Tap(hud, "settingsBtn");
		Tap(BubbleAgeHost.Find<GameSettingsPopup>().gameObject, "exitBtn");
		Driver.Step();
		// Cleared so the check below sees only the scenes the exit loads, exactly Loader then Map
		// in that order.
		Host.LoadedScenes.Clear();
		Tap(BubbleAgeHost.Find<ExitLevelPopup>().gameObject, "exitBtn");
		Assert.True(Driver.RunUntil(() => Host.LoadedScenes.Contains("Map"), 10f));
		Assert.Equal(new[] { "Loader", "Map" }, Host.LoadedScenes);
	}

	[Fact]
	public void GameSettingsPromoLeavesTheLevelForThePromotion()
	{
		ToMap();
		Sounds();
		Tap(Scene("GameHUD"), "settingsBtn");
		// Cleared so only the promo's scene load is looked for.
		Host.LoadedScenes.Clear();
		Tap(BubbleAgeHost.Find<GameSettingsPopup>().gameObject, "promoBtn");
		Assert.True(Driver.RunUntil(() => Host.LoadedScenes.Contains("Promo"), 10f));
	}
}

public class ResultTests
{
	// as the level's end shows it: the result in the place of Win_popup (shown while the result is saved) or of NoBubbles_popup
	static GameObject Result(bool won)
	{
		ToMap();
		User.CurrentLevel = 2;
		// The placeholder popup is shown first, as the level's end does. After HideLastPopup and a
		// step, the test expects it gone and the result popup active.
		Popups.ShowPopup(Popups.CreatePopup(won ? "Win_popup" : "NoBubbles_popup"));
		GameObject popup = Popups.CreatePopup("Result_popup");
		ResultData data = new ResultData();
		data.result = won;
		data.stars = 2;
		data.goldWon = 30;
		data.currentLevelScore = 1234;
		popup.GetComponent<ResultPopup>().resultData = data;
		Popups.ShowPopup(popup);
		Popups.HideLastPopup();
		Driver.Step();
		// Cleared so tests see only scenes loaded by the result's button.
		Host.LoadedScenes.Clear();
		return popup;
	}

	static bool Shown(GameObject popup, string path)
	{
		// activeSelf reads the child's own flag, not whether its parents are active.
		return popup.transform.Find(path).gameObject.activeSelf;
	}

	[Fact]
	public void WonLevelShowsItsScoreCoinsAndStarsThenGoesToTheMap()
	{
		GameObject popup = Result(true);
		Assert.Null(GameObject.Find("Win_popup(Clone)"));
		Assert.True(popup.activeSelf);
		Assert.Equal("2", Text(popup, "levelNumberTxt"));
		// Score 1234 is shown with a thousands separator as "1,234".
		Assert.Equal("1,234", Text(popup, "levelSuccesBar/scoreValue"));
		Assert.Equal("30", Text(popup, "levelSuccesBar/coinsValue"));
		// Two stars show star_2, and star_3 stays hidden.
		Assert.True(Shown(popup, "star_2") && !Shown(popup, "star_3"));
		Assert.False(Shown(popup, "levelFailBar"));
		Assert.Equal("PLAYER", Text(popup, "friend_1/nameText"));
		Tap(popup, "mainBtn");
		Assert.True(Driver.RunUntil(() => Host.LoadedScenes.Contains("Map"), 10f));
	}

	[Fact]
	public void LostLevelPlaysAgainWhileLivesLastElseGoesToTheMap()
	{
		GameObject popup = Result(false);
		double lives = Game.lives;
		// A lost level hides the success bar and all stars, and the main button reads the finish
		// text.
		Assert.False(Shown(popup, "levelSuccesBar") || Shown(popup, "star_1"));
		Assert.Equal(Game.GetText("btn_finish"), Text(popup, "buttonText"));
		Tap(popup, "mainBtn");
		Assert.True(Driver.RunUntil(() => Host.LoadedScenes.Contains("Game"), 10f));
		Assert.Equal(lives - 1, Game.lives, 2);

		popup = Result(false);
		// With no lives left, the same button goes to the map instead of replaying.
		Game.lives = 0;
		Tap(popup, "mainBtn");
		Assert.True(Driver.RunUntil(() => Host.LoadedScenes.Contains("Map"), 10f));
	}
}
