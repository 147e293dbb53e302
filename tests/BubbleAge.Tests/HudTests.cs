/*
 * Drives the HUD scenes and their widgets through the shared GameFixture. Each test boots the game
 * or goes to the map and finds a loaded scene's root by name. It then acts on that scene with
 * taps, touches, mouse presses, dispatched events and stepped frames, and reads back texts, active
 * flags, textures and popups. Asserts that follow a timed change step by that many seconds and
 * then run a couple more frames so the HUD can redraw. Popups are found through
 * BubbleAgeHost.Find, and a destroyed one compares equal to null once the next frame has run.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static GameFixture;

public class HudTests
{
	[Fact]
	public void MapHudShowsTheModelsAndFollowsTheirEvents()
	{
		Boot();
		GameObject hud = Scene("MapHUD");
		// Coins and score are shown with a comma between digit groups, while cash and lives are
		// shown as plain ToString values.
		Assert.Equal(ConversionUtils.addSeparateCharToValue(User.Coins, ","), Text(hud, "coinsText"));
		Assert.Equal(User.Cash.ToString(), Text(hud, "cashText"));
		Assert.Equal(Game.maxLives.ToString(), Text(hud, "lifeText"));
		Assert.Equal("-", Text(hud, "lifeCounterText"));
		Assert.Equal(Game.GetText("text_totalScore"), Text(hud, "totalText"));
		Assert.Equal(ConversionUtils.addSeparateCharToValue(User.Score, ","), Text(hud, "scoreText"));

		// Collecting the daily bonus raises User.Coins at once, but the HUD counts its coin text
		// up to the new value over time.
		Tap(BubbleAgeHost.Find<DailyBonusPopup>().gameObject, "collectBtn");
		Driver.Step();
		// One frame after collecting, the text still lags behind the model. It catches up within
		// the 2 seconds allowed below.
		Assert.NotEqual(ConversionUtils.addSeparateCharToValue(User.Coins, ","), Text(hud, "coinsText"));
		Assert.True(Driver.RunUntil(() => Text(hud, "coinsText") == ConversionUtils.addSeparateCharToValue(User.Coins, ","), 2f));

		// The life text floors a fractional life count. With maxLives - 1.01, the floor is
		// maxLives - 2 whole lives, which is the value asserted below.
		Game.lives = Game.maxLives - 1.01;
		Events.DispatchEvent(new LifeEvent());
		Driver.Step();
		Assert.Equal((Game.maxLives - 2).ToString(), Text(hud, "lifeText"));
		Assert.Equal("00:18", Text(hud, "lifeCounterText"));
		// Waiting out the 18-second countdown and two more frames gives back one life, so the text
		// reads maxLives - 1.
		Driver.Step(18f);
		Driver.Run(2);
		Assert.Equal((Game.maxLives - 1).ToString(), Text(hud, "lifeText"));

		// The new dictionary holds only the key this test reads. The LangEvent makes the HUD fetch
		// its texts again from Game.Language.
		Dictionary<string, string> german = new Dictionary<string, string>();
		german.Add("text_totalScore", "Gesamtpunkte");
		Game.Language = german;
		Events.DispatchEvent(new LangEvent("de"));
		Driver.Step();
		Assert.Equal("Gesamtpunkte", Text(hud, "totalText"));
	}

	[Fact]
	public void TheLastMissingLifeComesBackWhenItsCountdownEnds()
	{
		Boot();
		GameObject hud = Scene("MapHUD");
		// With a fraction short of full, the counter still runs. When it ends, the life text
		// reaches maxLives and the counter falls back to "-".
		Game.lives = Game.maxLives - 0.01;
		Events.DispatchEvent(new LifeEvent());
		Driver.Step();
		Assert.Equal("00:18", Text(hud, "lifeCounterText"));
		Driver.Step(18f);
		Driver.Run(2);
		Assert.Equal(Game.maxLives.ToString(), Text(hud, "lifeText"));
		Assert.Equal("-", Text(hud, "lifeCounterText"));
	}

	[Fact]
	public void ALevelStartedFromFullLivesLeavesTheLostLifeCountingDown()
	{
		Boot();
		// LevelToGame is the flow the map uses to start a level. Starting one takes a life from
		// full, so the Game HUD shows maxLives - 1 with a countdown near thirty minutes.
		Host.MainObject.AddComponent<LevelToGame>().Launch();
		Assert.True(Driver.RunUntil(() => Host.LoadedScenes.Contains("Game"), 10f));
		GameObject hud = Scene("GameHUD");
		Driver.Run(2);
		Assert.Equal((Game.maxLives - 1).ToString(), Text(hud, "lifeText"));
		Assert.StartsWith("29:5", Text(hud, "lifeCounterText"));
	}

	[Fact]
	public void GameHudShowsTheUnlimitedLivesCountingDown()
	{
		Boot();
		// Twenty free lives switch the Game HUD to unlimited mode. The life button is hidden, the
		// unlimited icon is shown, and the counter uses an hours:minutes:seconds form that reads
		// 00:00:19 on the first frame.
		Game.freeLives = 20;
		GameObject hud = Scene("GameHUD");
		Assert.False(hud.transform.Find("lifeBtn").gameObject.activeSelf);
		Assert.True(hud.transform.Find("unlimitedIcon").gameObject.activeSelf);
		Assert.Equal(Game.GetText("text_unlimitedLives"), Text(hud, "nextText"));
		Assert.Equal("00:00:19", Text(hud, "lifeCounterText"));
		Assert.Equal(string.Empty, Text(hud, "scoreText"));
		// Once the 20 seconds pass, the free lives are used up, the life button comes back and the
		// caption returns to the next-life text.
		Driver.Step(20f);
		Driver.Run(2);
		Assert.True(hud.transform.Find("lifeBtn").gameObject.activeSelf);
		Assert.Equal(Game.GetText("text_nextLifeIn"), Text(hud, "nextText"));
	}

	[Fact]
	public void HudShopButtonsOpenTheShopsOrTellThatNoPurchaseCanBeMade()
	{
		ToMap();
		GameObject hud = Scene("MapHUD");
		Tap(hud, "coinsBtn");
		GameObject shop = BubbleAgeHost.Find<BuyCoinsPopup>().gameObject;
		// The slot's price text is taken straight from the config's product entry.
		Assert.Equal(Config.mobileProducts["com.norsalin.bubbleage.coins2"].price, Text(shop, "slot_3/priceText"));
		// Tapping a slot moves the check mark to it from slot_1, so only one slot is marked at a
		// time.
		Tap(shop, "slot_3");
		Assert.True(shop.transform.Find("slot_3/greenCheckmark").gameObject.activeSelf);
		Assert.False(shop.transform.Find("slot_1/greenCheckmark").gameObject.activeSelf);
		Tap(shop, "closeBtn");
		Driver.Step();
		// The closed popup is destroyed, and Unity's overloaded == reports a destroyed object as
		// null after the frame has run.
		Assert.True(shop == null);

		Tap(hud, "lifeBtn");
		shop = BubbleAgeHost.Find<BuyLivesPopup>().gameObject;
		Assert.Equal(ConversionUtils.lineWrap(Game.GetText("info_refill"), 19, true), Text(shop, "slot_4/titleText"));
		Tap(shop, "closeBtn");
		Driver.Step();

		// With billing reported as unsupported, the cash button opens an info popup with a fixed
		// message instead of the shop.
		Config.isBillingSupported = false;
		Tap(hud, "cashBtn");
		InfoPopup info = BubbleAgeHost.Find<InfoPopup>();
		Assert.Equal("Cannot make purchase right now. Try later", info.descriptionText.text);
		Tap(info.gameObject, "closeBtn");
		Driver.Step();
		Assert.True(info == null);
	}

	/// <summary>
	/// Converts a world object's position to the screen point that Driver.Touch and Driver.Mouse
	/// expect.
	/// </summary>
	static Vector3 OnScreen(GameObject target)
	{
		return Camera.main.WorldToScreenPoint(target.transform.position);
	}

	[Fact]
	public void BoosterBarLocksBoostersAboveThePlayersLevelAndSellsTheOthersWithATooltipOnHold()
	{
		ToMap();
		GameObject hud = Scene("MapHUD");
		GameObject paint = hud.transform.Find("boosters/booster_paint").gameObject;
		GameObject coins = hud.transform.Find("boosters/booster_coins").gameObject;
		Assert.True(paint.transform.Find("lock").gameObject.activeSelf);
		// The paint booster stays locked, and its tooltip fills the unlock text with the level
		// "2".
		Assert.Equal(ConversionUtils.addValueToString(Game.GetText("text_unlock"), new string[] { "2" }), paint.GetComponent<HUDTooltip>().description);
		Assert.False(coins.transform.Find("lock").gameObject.activeSelf);
		Assert.True(coins.transform.Find("button").gameObject.activeSelf);

		// Holding a touch for 8 frames spawns a tooltip clone under the booster, showing the
		// booster's name as its title.
		Driver.Touch(OnScreen(coins), TouchPhase.Began);
		Driver.Run(8);
		Assert.Equal(Game.GetText("powerup_coins"), Text(coins, "tooltip(Clone)/title"));
		Driver.Touch(OnScreen(coins), TouchPhase.Ended);
		// Releasing removes the tooltip clone, and the release also opens the buy popup for that
		// booster.
		Driver.Run(10);
		Assert.Null(coins.transform.Find("tooltip(Clone)"));
		GameObject offer = BubbleAgeHost.Find<BuyBoosterPopup>().gameObject;
		Assert.Equal(Game.GetText("powerup_coins"), Text(offer, "boosterNameText"));

		// After the purchase goes through and the popup closes, the coins booster's buy button is
		// hidden.
		Tap(offer, "buyBtn");
		Assert.True(Driver.RunUntil(() => offer == null, 10f));
		Driver.Step();
		Assert.False(coins.transform.Find("button").gameObject.activeSelf);

		// An unlock event clears the paint booster's lock and opens its buy popup.
		Events.DispatchEvent(new UnlockBoosterEvent("paint"));
		Driver.Run(2);
		Assert.False(paint.transform.Find("lock").gameObject.activeSelf);
		Assert.Equal(Game.GetText("powerup_paint"), Text(BubbleAgeHost.Find<BuyBoosterPopup>().gameObject, "boosterNameText"));
		Driver.Touch(OnScreen(paint), TouchPhase.Began);
		Driver.Run(8);
		Assert.Equal(Game.GetText("powerup_paint"), Text(paint, "tooltip(Clone)/title"));
	}

	[Fact]
	public void RemoteTooltipShowsItsBoostersTooltipWhilePressed()
	{
		ToMap();
		GameObject hud = Scene("MapHUD");
		GameObject info = hud.transform.Find("boosterInfo").gameObject;
		// Pressing the info object shows the paint booster's tooltip, carrying the same
		// description as that booster's own HUDTooltip. Letting go removes it after 10 frames.
		Driver.Mouse(0, true, OnScreen(info));
		Driver.Run(8);
		Assert.Equal(hud.transform.Find("boosters/booster_paint").GetComponent<HUDTooltip>().description, Text(hud, "boosters/booster_paint/tooltip(Clone)/description"));
		Driver.Mouse(0, false, OnScreen(info));
		Driver.Run(10);
		Assert.Null(hud.transform.Find("boosters/booster_paint/tooltip(Clone)"));

		// a tooltip given another object's button lets go of it when destroyed
		GameObject holder = new GameObject("holder");
		// The holder starts inactive so that _button can be set before the component is enabled
		// and subscribes to the button.
		holder.SetActive(false);
		HUDTooltip tooltip = holder.AddComponent<HUDTooltip>();
		Button button = hud.transform.Find("settingsBtn").GetComponent<Button>();
		tooltip._button = button;
		holder.SetActive(true);
		Object.Destroy(holder);
		Driver.Step();
		// After the holder is destroyed, no handler on the button's onTapBegin targets the
		// destroyed tooltip.
		Assert.DoesNotContain(button.onTapBegin.GetInvocationList(), handler => ReferenceEquals(handler.Target, tooltip));
	}

	/// <summary>
	/// Records whether Unity called OnApplicationQuit on it, which is how the test sees that the
	/// error popup's button quit the application.
	/// </summary>
	class QuitProbe : MonoBehaviour
	{
		public bool quit;
		void OnApplicationQuit() { quit = true; }
	}

	[Fact]
	public void ErrorPopupShowsWhenTheServerCannotBeReachedAndItsButtonQuits()
	{
		ToMap();
		GameObject error = Scene("ErrorTerminate");
		QuitProbe probe = new GameObject("probe").AddComponent<QuitProbe>();
		Assert.False(error.activeSelf);
		// Pointing the remote manager's url at an address the test expects to fail makes the
		// booster purchase request fail, which brings up the error popup.
		Host.MainObject.GetComponent<RemoteManager>().url = "https://127.0.0.1:9/gateway.php";
		Tap(Show("BuyBooster_popup", Booster("coins", false)), "buyBtn");

		Assert.True(Driver.RunUntil(() => error.activeSelf, 10f));
		Assert.Equal("Connection Error", error.GetComponent<ErrorTerminatePopup>().titleText.text);
		// Tapping the second close button quits the application, which the probe records.
		Tap(error, "closeBtn2");
		Assert.True(probe.quit);
	}

	[Fact]
	public void LoaderIndicatorAddsADotEachRefresh()
	{
		// Runs without booting the game. The indicator needs only a TextMesh on its own object.
		Driver.Reset();
		GameObject loader = new GameObject("loader");
		TextMesh text = loader.AddComponent<TextMesh>();
		loader.AddComponent<LoaderIndicator>();
		List<string> shown = new List<string>();
		for (int i = 0; i < 5; i++)
		{
			// Each 0.6-second step is one refresh. The text cycles through one, two and three
			// dots, then none, then one again.
			Driver.Step(0.6f);
			shown.Add(text.text);
		}
		Assert.Equal(new[] { "Loading.", "Loading..", "Loading...", "Loading", "Loading." }, shown);
	}

	/// <summary>
	/// Reads the name of the texture a widget's renderer shows. The widget tests compare their
	/// looks by these names.
	/// </summary>
	static string Texture(GameObject widgets, string path)
	{
		return widgets.transform.Find(path).renderer.material.mainTexture.name;
	}

	[Fact]
	public void GuiWidgetsChangeTheirLookOnTapsAndPlaceAndFitThemselves()
	{
		ToMap();
		GameObject widgets = Scene("Widgets");
		GameObject sprite = widgets.transform.Find("sprite").gameObject;
		Driver.Touch(OnScreen(sprite), TouchPhase.Began);
		Driver.Step();
		Assert.Equal("green_button_click", Texture(widgets, "sprite"));
		Driver.Touch(OnScreen(sprite), TouchPhase.Ended);
		Driver.Step();
		Assert.Equal("green_button_idle", Texture(widgets, "sprite"));
		// Setting InactiveButton swaps in the disabled texture, and clearing it restores idle,
		// with currentStatus back to "idle".
		sprite.GetComponent<ButtonSprite>().InactiveButton = true;
		Assert.Equal("green_button_disable", Texture(widgets, "sprite"));
		sprite.GetComponent<ButtonSprite>().InactiveButton = false;
		Assert.Equal("green_button_idle", Texture(widgets, "sprite"));
		Assert.Equal("idle", sprite.GetComponent<ButtonSprite>().currentStatus);

		GameObject shader = widgets.transform.Find("shader").gameObject;
		// The shader button tints its material to grey 0.7 while pressed and 0.5 when released.
		Driver.Touch(OnScreen(shader), TouchPhase.Began);
		Driver.Step();
		Assert.Equal(new Color(0.7f, 0.7f, 0.7f, 1f), shader.renderer.material.GetColor("_Color"));
		Driver.Touch(OnScreen(shader), TouchPhase.Ended);
		Driver.Step();
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), shader.renderer.material.GetColor("_Color"));
		ButtonSpriteShader disabled = shader.GetComponent<ButtonSpriteShader>();
		// A disable shader must be assigned before isDisable is set, because setting isDisable
		// puts that shader on the material.
		disabled.disableShader = new Shader();
		disabled.isDisable = true;
		Assert.Same(disabled.disableShader, shader.renderer.material.shader);

		Assert.Equal("on_idle", Texture(widgets, "sound"));
		// A tap toggles the sound button from on to off. Setting isMute to true keeps it on the
		// off texture.
		Tap(widgets, "sound");
		Assert.Equal("off_idle", Texture(widgets, "sound"));
		widgets.transform.Find("sound").GetComponent<ButtonSoundSprite>().isMute = true;
		Assert.Equal("off_idle", Texture(widgets, "sound"));

		Assert.Equal("map_chest_closed", Texture(widgets, "icon"));
		Assert.Null(widgets.transform.Find("manual").renderer.material.mainTexture);
		// The corner widget has placed itself at (6.5, 4, 0).
		Assert.Equal(new Vector3(6.5f, 4f, 0f), widgets.transform.Find("corner").position);

		TextMesh label = widgets.transform.Find("label").GetComponent<TextMesh>();
		Assert.True(label.renderer.bounds.size.x <= 5f && label.fontSize < 40);
		label.text = "ok";
		Driver.Step();
		Assert.Equal(40, label.fontSize);
		// shrunk with room to spare, it keeps its size; too long to fit at all, it stops at the smallest size
		label.text = new string('x', 40);
		Driver.Run(2);
		Assert.Equal(2, label.fontSize);
		label.text = new string('x', 120);
		Driver.Step();
		Assert.Equal(1, label.fontSize);
	}

	[Fact]
	public void AtlasSpriteGetsItsCornersFromTheAtlas()
	{
		ToMap();
		Mesh mesh = new Mesh();
		AtlasManager.Instance.ApplySprite("Atlases/hud", "cash", mesh);
		// The four UVs are the sprite's corners in the atlas, listed top-left, top-right,
		// bottom-left, bottom-right, with v counted downward as negative values.
		Assert.Equal(new[] { new Vector2(0.25f, -0.5f), new Vector2(0.75f, -0.5f), new Vector2(0.25f, -0.75f), new Vector2(0.75f, -0.75f) }, mesh.uv);
		// Asking for a sprite name the atlas lacks throws a UnityException.
		Assert.Throws<UnityException>(() => AtlasManager.Instance.ApplySprite("Atlases/hud", "lives", mesh));
	}
}
