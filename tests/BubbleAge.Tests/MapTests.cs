/*
 * Exercises the map's level nodes, areas, chests, gestures, language choice, tutorial tooltips and
 * scene flows. Each test gets a fresh class instance, so the constructor puts the game on the map
 * anew and caches the host, its main object, the models and the names of three listened events.
 * Most tests build the map hierarchy in code with buildMap, which can first be prepared with won
 * to give the models won levels. They then tap, touch or run frames and check the scene objects
 * together with the user, game and config models. Some tests call initGame, which asks the server
 * for the game state again, to show that a change was kept there and not only in the models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The map's jobs on the example's host set-up, against the server stand-in: the game boots to the Map scene as a new
// mobile player, then each test builds the map objects as the Map scene holds them and plays through them.
public class MapTests
{
	private BubbleAgeHost _host;
	private GameObject _main;
	private UserModel _user;
	private GameModel _game;
	private ConfigModel _config;
	/// <summary>
	/// Names of the booster-unlock, cash-update and coins-update events seen since the constructor
	/// began listening. Tests check membership with Contains.
	/// </summary>
	private IEnumerable<string> _events;

	public MapTests()
	{
		_host = GameFixture.ToMap();
		_main = _host.MainObject;
		_user = GameFixture.User;
		_game = GameFixture.Game;
		_config = GameFixture.Config;
		_events = GameFixture.Listen("PernamenetBoosterUnlockEvent", "CashUpdateEvent", "CoinsUpdateEvent").Select(e => e.GetName());
	}

	// Levels won with their stars, as the server's reply to the level's end leaves them in the model.
	private void won(params int[] stars)
	{
		// Levels are numbered from 1, so stars[0] belongs to level 1. Each level is recorded with
		// a score of 1000.
		for (int level = 1; level <= stars.Length; level++)
		{
			_user.UpdateLevelScore(1000, level);
			_user.UpdateLevelStar(stars[level - 1], level);
		}
	}

	// Three levels won with three stars each: the settled map shows the next area's padlock.
	private GameObject padlocked()
	{
		// Three levels won with nine stars in total give MaxLevel 3. The 30 frames let the map's
		// unlock effects finish before the padlock is checked.
		won(3, 3, 3);
		GameObject map = buildMap();
		Driver.Run(30);
		return map;
	}

	/// <summary>
	/// Creates a named child at a local (x, y) with z 0 and adds each listed component type in
	/// order.
	/// </summary>
	private static GameObject child(GameObject parent, string name, float x, float y, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		foreach (Type type in components)
		{
			go.AddComponent(type);
		}
		return go;
	}

	// The Map scene: the root with its scripts, 8 level nodes, padlocks and parts of areas 2 and 3, 3 chests, sounds, prototypes.
	private GameObject buildMap()
	{
		// the player sees the map through the Map scene's camera; the Loader's, left under it, is off
		foreach (Camera camera in Camera.allCameras)
		{
			// Only the camera named "Map Camera" stays enabled, so touches and screen points go
			// through it.
			camera.enabled = camera.name == "Map Camera";
		}
		GameObject map = new GameObject("Map");
		// The root is kept inactive while it is built, so that Awake and OnEnable on its scripts
		// run only after every reference below has been set.
		map.SetActive(false);
		BoxCollider bounds = map.AddComponent<BoxCollider>();
		// The collider, 40 wide and centred on x 0, spans x from -20 to 20. The pan test checks
		// the camera's limits against this span.
		bounds.size = new Vector3(40, 24, 1);
		bounds.center = new Vector3(0, 0, 1);
		// Prototypes for stars and rewards are placed at y -11, below the area where the level
		// nodes lie.
		GameObject star = child(map, "star", 0, -11, typeof(MeshRenderer));
		AddonsDecorator decorator = map.AddComponent<AddonsDecorator>();
		decorator.cashPrefab = child(map, "cash", 0, -11, typeof(MeshRenderer));
		decorator.coinsPrefab = child(map, "coins", 0, -11, typeof(MeshRenderer));
		decorator.boostersPrefabs = new[] { "bomb", "shock", "paint", "meteor" }.Select(b => child(map, "Booster_" + b, 0, -11, typeof(MeshRenderer))).ToArray();
		for (int n = 1; n <= 8; n++)
		{
			// Nodes sit at x = 2n - 9, so level 1 is at -7 and level 8 at 7. Their y alternates
			// between 1 and 0.
			GameObject node = child(map, "Level " + n, 2 * n - 9, n % 2, typeof(Button));
			child(node, "levelId", 0, 0, typeof(TextMesh));
			child(node, "icon", 0, 0);
			child(node, "stars", 0, 0);
			child(node, "padArrow", 0, 0).SetActive(false);
			GameObject frame = child(node, "photoFrame", 0, 1);
			child(frame, "getLive", 0, 0, typeof(Button));
			child(frame, "photo", 0, 0, typeof(MeshRenderer)).SetActive(false);
			frame.SetActive(false);
			MapLevelSetup level = node.AddComponent<MapLevelSetup>();
			level.level = n;
			level.starPrototype = star;
		}
		for (int a = 1; a <= 3; a++)
		{
			// Padlocks and area parts are placed at x = 6a - 12, that is -6, 0 and 6. Each area
			// part has its obstacle two units below it.
			child(map, "padLock_" + a, 6 * a - 12, -3, typeof(Button)).SetActive(false);
			AreaSetup area = child(map, "areaPart_" + a, 6 * a - 12, -5).AddComponent<AreaSetup>();
			area.obstacle = child(map, "obstacle_" + a, 6 * a - 12, -7);
			area.decorator = decorator;
		}
		for (int c = 1; c <= 3; c++)
		{
			// Chests are placed at x = 3c - 7, that is -4, -1 and 2, and each starts with the
			// closed-chest texture.
			GameObject chest = child(map, "treasure_" + c, 3 * c - 7, 3, typeof(MeshRenderer), typeof(SingleSprite));
			chest.GetComponent<SingleSprite>().assetName = "map_chest_closed";
			child(chest, "chestText", 0, 0, typeof(TextMesh));
			chest.AddComponent<TreasureSetup>().decorator = decorator;
		}
		MapSoundController sounds = map.AddComponent<MapSoundController>();
		// The two map sounds are AudioSources on their own children, with clips loaded from
		// Resources by the same name.
		sounds.sounds = new[] { "locationClick", "locationUnlock" }.Select(s =>
		{
			AudioSource source = child(map, s, 0, 0).AddComponent<AudioSource>();
			source.clip = Resources.Load("Sounds/" + s, typeof(AudioClip)) as AudioClip;
			return source;
		}).ToArray();
		MapLevelsPath path = map.AddComponent<MapLevelsPath>();
		path.pathElement = child(map, "dot", 0, -11, typeof(MeshRenderer));
		MapGestures gestures = map.AddComponent<MapGestures>();
		map.AddComponent<MapConstrains>().gestures = gestures;
		map.AddComponent<MapBlock>().gestures = gestures;
		MapSetup setup = map.AddComponent<MapSetup>();
		setup.path = path;
		setup.unlockAreaPopup = Resources.Load("Prefabs/UnlockArea") as GameObject;
		setup._tutorialObject = child(map, "tutorial", 0, 0);
		setup._tutorial = child(setup._tutorialObject, "text", 0, 0, typeof(TextMesh)).GetComponent<TextMesh>();
		setup._tutorialObject.SetActive(false);
		// Activating the root runs the scripts' start-up, and the extra step lets their first
		// frame run before the map is returned.
		map.SetActive(true);
		Driver.Step();
		return map;
	}

	private static GameObject find(GameObject map, string path)
	{
		return map.transform.FindChild(path).gameObject;
	}

	[Fact]
	public void EntryBuildsTheMapAndUnlocksTheLevelAfterAWin()
	{
		won(3);
		GameObject map = buildMap();
		// With level 1 just won, building the map plays the unlock sound at once.
		Assert.True(find(map, "locationUnlock").GetComponent<AudioSource>().isPlaying);
		Driver.Run(30);

		Assert.Equal("1", find(map, "Level 1/levelId").GetComponent<TextMesh>().text);
		Assert.Equal(3, find(map, "Level 1/stars").transform.Cast<Transform>().Count());
		// Winning level 1 advances both MaxLevel and CurrentLevel to 2. Level 2 gets the arrow and
		// photo, and level 3 stays hidden.
		Assert.Equal(2, _user.MaxLevel);
		Assert.Equal(2, _user.CurrentLevel);
		Assert.True(find(map, "Level 2").activeSelf);
		Assert.True(find(map, "Level 2/padArrow").activeSelf);
		Assert.True(find(map, "Level 2/photoFrame/photo").activeSelf);
		Assert.False(find(map, "Level 3").activeSelf);
		// The path between unlocked nodes is drawn as dot clones, more than one of them.
		Assert.True(map.transform.Cast<Transform>().Count(t => t.name == "dot(Clone)") > 1);
		Assert.False(find(map, "areaPart_1").activeSelf);
		Assert.True(find(map, "areaPart_2").activeSelf);
		Assert.False(find(map, "padLock_2").activeSelf);
		Assert.Contains("PernamenetBoosterUnlockEvent", _events);
		// The camera ends centred on the level just unlocked, within 3 decimal places.
		Assert.Equal(find(map, "Level 2").transform.position.x, Camera.mainCamera.transform.position.x, 3);
	}

	[Fact]
	public void ATapOnALevelOpensPreLevelAndPlayLoadsTheGame()
	{
		GameObject map = buildMap();
		double lives = _game.lives;
		_host.Tap(find(map, "Level 1"));

		PreLevelPopup preLevel = BubbleAgeHost.Find<PreLevelPopup>();
		// The popup carries the tapped level's number in its PopupData.
		Assert.Equal(1, (int)preLevel.GetComponent<PopupData>().data);
		Assert.True(find(map, "locationClick").GetComponent<AudioSource>().isPlaying);
		_host.Tap(preLevel.playBtn);
		Assert.True(Driver.RunUntil(() => _host.LoadedScenes.Last() == "Game" && _main.GetComponent<SceneChange>() == null, 30f));

		// The first three loaded scenes come from booting to the map. Playing adds the Loader and
		// then the Game scene.
		Assert.Equal(new[] { "Loader", "Game" }, _host.LoadedScenes.Skip(3));
		// Starting the level costs exactly one life.
		Assert.Equal(lives - 1, _game.lives);
	}

	[Fact]
	public void WithoutLivesATapOnALevelOpensNoLive()
	{
		GameObject map = buildMap();
		// Both ordinary and free lives must be zero for the tap to open the no-lives popup instead
		// of the pre-level popup.
		_game.lives = 0;
		_game.freeLives = 0;
		_host.Tap(find(map, "Level 1"));

		Assert.NotNull(GameObject.Find("NoLive_popup(Clone)"));
		Assert.Null(BubbleAgeHost.Find<PreLevelPopup>());
	}

	[Fact]
	public void APadlockUnlocksTheAreaWhenTheSocialValueIsEnough()
	{
		GameObject map = padlocked();
		Assert.True(find(map, "padLock_2").activeSelf);
		Assert.Equal(3, _user.MaxLevel);
		// A SocialValue of 200 is enough to unlock the area directly from the padlock, with no
		// popup asked for.
		_user.SocialValue = 200;
		int cash = _user.Cash, coins = _user.Coins;
		_host.Tap(find(map, "padLock_2"));
		Driver.Run(90);

		Assert.False(find(map, "padLock_2").activeSelf);
		Assert.False(find(map, "areaPart_2").activeSelf);
		Assert.False(find(map, "obstacle_2").activeSelf);
		Assert.True(_config.GetArea(1).owned);
		// Unlocking the area pays 10 cash and 500 coins and raises MaxLevel to 4. The claim task
		// has removed itself from the main object by the end.
		Assert.Equal(cash + 10, _user.Cash);
		Assert.Equal(coins + 500, _user.Coins);
		Assert.Equal(4, _user.MaxLevel);
		Assert.True(find(map, "Level 4").activeSelf);
		Assert.Contains("CashUpdateEvent", _events);
		Assert.Contains("CoinsUpdateEvent", _events);
		Assert.Null(_main.GetComponent<ClaimAreaRemote>());
	}

	[Fact]
	public void TheUnlockPopupBuysFriendsAndTheAreaWithCash()
	{
		GameObject map = padlocked();
		_host.Tap(find(map, "padLock_2"));
		UnlockAreaPopup popup = BubbleAgeHost.Find<UnlockAreaPopup>();
		Driver.Step();
		// With the social value short, the popup opens and prices the area at 10 cash. Slot 3 is
		// open and slot 4 is shown disabled.
		Assert.EndsWith(" 10", popup._priceText.text);
		Assert.False(find(popup.gameObject, "slot_3/_image_disabled").activeSelf);
		Assert.True(find(popup.gameObject, "slot_4/_image_disabled").activeSelf);

		// Buying one slot lifts SocialValue to 100 and costs 5 cash, 50 down to 45. The remaining
		// price drops to 5.
		_host.Tap(find(popup.gameObject, "slot_5/_image_disabled/_buy"));
		Driver.Run(15);
		Assert.Equal(100, _user.SocialValue);
		Assert.Equal(45, _user.Cash);
		popup = BubbleAgeHost.Find<UnlockAreaPopup>();
		Assert.EndsWith(" 5", popup._priceText.text);
		// Buying the rest costs 5 and the unlock pays 10, so cash goes 45 - 5 + 10 = 50.
		_host.Tap(popup.buyAllBtn);
		Driver.Run(15);
		Assert.Null(BubbleAgeHost.Find<UnlockAreaPopup>());
		Assert.False(find(map, "areaPart_2").activeSelf);
		Assert.Equal(4, _user.MaxLevel);
		Assert.Equal(50, _user.Cash);

		// Reloading the game state shows that the server kept the unlock, the social value and the
		// cash.
		initGame();
		Assert.True(_config.GetArea(1).owned);
		Assert.Equal(100, _user.SocialValue);
		Assert.Equal(50 - 5 - 5 + 10, _user.Cash);
	}

	[Fact]
	public void TheUnlockPopupMadeAgainSellsTheNextSingleSlot()
	{
		GameObject map = padlocked();
		_host.Tap(find(map, "padLock_2"));
		Driver.Step();
		// The popup is rebuilt after each purchase, so it is looked up again before the second
		// buy.
		_host.Tap(find(BubbleAgeHost.Find<UnlockAreaPopup>().gameObject, "slot_5/_image_disabled/_buy"));
		Driver.Run(15);
		_host.Tap(find(BubbleAgeHost.Find<UnlockAreaPopup>().gameObject, "slot_5/_image_disabled/_buy"));
		Driver.Run(90);

		Assert.Null(BubbleAgeHost.Find<UnlockAreaPopup>());
		Assert.True(_config.GetArea(1).owned);
		Assert.False(find(map, "areaPart_2").activeSelf);
		// Two single-slot buys reach a SocialValue of 200, which unlocks the area without buyAll.
		// The cash works out to 50 as in the previous test.
		Assert.Equal(200, _user.SocialValue);
		Assert.Equal(50 - 5 - 5 + 10, _user.Cash);
	}

	private void initGame()
	{
		// Runs the init-game request on the main object and waits until its complete event fires,
		// failing if that takes more than 30 seconds.
		InitGameRemote initGame = _main.AddComponent<InitGameRemote>();
		bool done = false;
		initGame.complete += task => done = true;
		initGame.Execute();
		Assert.True(Driver.RunUntil(() => done, 30f));
	}

	[Fact]
	public void StarsEarnedOpenTheChestThroughTheStarsRewardPopup()
	{
		// Two three-star wins give 6 stars, which fills the first chest. The stars reward popup
		// therefore targets chest 1, and the chest label reads 6/6.
		won(3, 3);
		GameObject map = buildMap();
		StarsRewardsPopup reward = BubbleAgeHost.Find<StarsRewardsPopup>();
		Assert.Equal(1, reward.chestToOpen);
		Assert.Equal("6/6", find(map, "treasure_1/chestText").GetComponent<TextMesh>().text);
		Driver.Run(30);
		int cash = _user.Cash, coins = _user.Coins;
		_host.Tap(find(reward.gameObject, "closeBtn"));
		Driver.Run(60);

		GameObject chest = find(map, "treasure_1");
		Assert.Equal("map_chest_opened", chest.renderer.material.mainTexture.name);
		Assert.Equal(1, _user.Treasuers);
		Assert.Equal(cash + 10, _user.Cash);
		Assert.Equal(coins + 500, _user.Coins);
		// Opening the chest pays 10 cash, 500 coins and one bomb, and counts one treasure.
		Assert.Equal(1, _game.getItem("bomb").quantity);
		// The camera centres on the opened chest, and map gestures are enabled again after the
		// popup.
		Assert.Equal(chest.transform.position.x, Camera.mainCamera.transform.position.x, 3);
		Assert.True(BubbleAgeHost.Find<MapGestures>().enabled);

		// After a reload, every value is unchanged, so the chest was claimed once and kept by the
		// server.
		initGame();
		Assert.Equal(1, _user.Treasuers);
		Assert.Equal(cash + 10, _user.Cash);
		Assert.Equal(coins + 500, _user.Coins);
		Assert.Equal(1, _game.getItem("bomb").quantity);
	}

	private static void touches(TouchPhase phase, params float[] xs)
	{
		// Gives every listed finger the same phase.
		fingers(xs.Select(x => (x, phase)).ToArray());
	}

	// Each finger on the screen in the next frame, by where it is and what it does.
	private static void fingers(params (float x, TouchPhase phase)[] touches)
	{
		foreach (var touch in touches)
		{
			// All fingers share y 320, so only their x positions matter for pans and pinches. One
			// Step then delivers them together as a single frame.
			Driver.Touch(new Vector2(touch.x, 320), touch.phase);
		}
		Driver.Step();
	}

	[Fact]
	public void FingersPanWithInertiaInsideTheMapAndPinchZooms()
	{
		GameObject map = buildMap();
		Driver.Run(10);
		Transform camera = Camera.mainCamera.transform;
		// The settled camera starts at x -7, the x of level 1.
		Assert.Equal(-7f, camera.position.x, 3);
		touches(TouchPhase.Began, 480);
		touches(TouchPhase.Moved, 400);
		// Dragging 80 pixels left moves the camera 1.4 world units right.
		Assert.Equal(-7f + 1.4f, camera.position.x, 3);
		touches(TouchPhase.Moved, 320);
		float released = camera.position.x;
		touches(TouchPhase.Ended, 320);
		// On release the camera keeps moving with the swipe's speed, 0.75 units on that frame.
		Assert.Equal(released + 0.75f, camera.position.x, 3);
		Driver.Run(60);
		Assert.InRange(camera.position.x, 12f, 20f * 1.05f - 7.5f);
		// Inertia stops at the bounds' right edge 20 minus 7.5, giving 12.5, and the swipe
		// acceleration is reset to zero.
		Assert.Equal(20f - 7.5f, camera.position.x, 1);
		Assert.Equal(Vector3.zero, BubbleAgeHost.Find<MapGestures>().swipeAcceleration);

		touches(TouchPhase.Began, 300, 660);
		// Bringing two fingers from 360 to 160 pixels apart zooms, leaving orthographicSize 7 and
		// camera scale 1.4. Spreading them to 960 apart does not take the size past 7.
		touches(TouchPhase.Moved, 400, 560);
		Assert.Equal(7f, Camera.mainCamera.orthographicSize, 3);
		Assert.Equal(1.4f, camera.localScale.x, 3);
		touches(TouchPhase.Moved, 0, 960);
		Assert.Equal(7f, Camera.mainCamera.orthographicSize, 3);
		touches(TouchPhase.Ended, 0, 960);
		Driver.Step();

		// a finger lifted from a pinch and put down elsewhere starts the pinch anew
		float size = Camera.mainCamera.orthographicSize;
		// The finger that stays down is kept, and the pinch is measured anew from the new finger,
		// so the zoom does not jump.
		fingers((300, TouchPhase.Began), (660, TouchPhase.Began));
		fingers((300, TouchPhase.Ended), (660, TouchPhase.Stationary));
		fingers((660, TouchPhase.Stationary));
		fingers((560, TouchPhase.Began), (660, TouchPhase.Stationary));
		Assert.Equal(size, Camera.mainCamera.orthographicSize, 3);
		Driver.Step();
		// the finger left after a pinch pans from where it is
		fingers((300, TouchPhase.Began));
		fingers((300, TouchPhase.Stationary), (660, TouchPhase.Began));
		fingers((300, TouchPhase.Ended), (660, TouchPhase.Stationary));
		float held = camera.position.x;
		fingers((700, TouchPhase.Moved));
		// The camera pans from the remaining finger's own position, so the first move after the
		// pinch leaves x where it was.
		Assert.Equal(held, camera.position.x, 1);

		GameObject hud = new GameObject("hud");
		// A collider on layer 8 sits in front of the camera. With MapBlock's mask on that layer, a
		// drag over it turns gestures off, and the camera stays within 0.1 units.
		hud.layer = 8;
		hud.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
		hud.transform.position = camera.position + new Vector3(0, 0, 5);
		BubbleAgeHost.Find<MapBlock>().disableLayers = 1 << 8;
		float x = camera.position.x;
		touches(TouchPhase.Began, 480);
		touches(TouchPhase.Moved, 400);
		Assert.False(BubbleAgeHost.Find<MapGestures>().enabled);
		Assert.InRange(camera.position.x, x - 0.1f, x + 0.1f);
	}

	[Fact]
	public void AFlagChoosesTheLanguageAndTheGameStartsAgainInIt()
	{
		GameObject map = buildMap();
		GameObject icon = child(map, "language", -6, -2, typeof(BoxCollider), typeof(MeshRenderer));
		LanguageSettings settings = icon.AddComponent<LanguageSettings>();
		// Nine flag textures are supplied, and the icon starts on index 0 for the current
		// language.
		settings.Flags = Enumerable.Range(0, 9).Select(i => new Texture2D(8, 8)).ToArray();
		settings._icon = icon.renderer as MeshRenderer;
		settings._reInit = icon.AddComponent<ReInitGame>();
		settings.PopUp = child(map, "flags", -3, -3, typeof(LanguagePopUp));
		settings.PopUp.AddComponent<BoxCollider>().size = new Vector3(4, 2, 1);
		foreach (string language in new[] { "en", "de", "fr" })
		{
			// Flags are placed at x 0, 1 and 2 in creation order, moved 1 unit nearer in z so a
			// tap hits them before the popup's collider.
			child(settings.PopUp, language, settings.PopUp.transform.Cast<Transform>().Count() - 1, 1, typeof(BoxCollider), typeof(LanguageFlag)).GetComponent<LanguageFlag>()._languageSettings = settings;
			settings.PopUp.transform.FindChild(language).localPosition += new Vector3(0, 0, -1);
		}
		settings.PopUp.SetActive(false);
		Driver.Step();
		Assert.Same(settings.Flags[0], settings._icon.sharedMaterial.mainTexture);

		_host.Tap(icon);
		Assert.True(settings.PopUp.activeSelf);
		// Tapping the popup outside a flag closes it.
		_host.Tap(settings.PopUp);
		Assert.False(settings.PopUp.activeSelf);
		_host.Tap(icon);
		// Cash is cleared so the check after restarting shows it was read again from the server.
		_user.Cash = 0;
		_host.Tap(find(settings.PopUp, "de"));

		Assert.Equal("de", LanguageSettings.CURRENT_LANGUAGE);
		// Choosing "de" sets the static current language, shows flag index 1 and stores the choice
		// in PersistentData. The game then boots again to the map in that language.
		Assert.Same(settings.Flags[1], settings._icon.sharedMaterial.mainTexture);
		Assert.Equal("de", _main.GetComponent<PersistentData>().GetProperty("language"));
		Assert.True(_host.RunBootChain(30f));
		Assert.Equal(new[] { "Loader", "Map" }, _host.LoadedScenes.Skip(3));
		Assert.Equal("Gebiet freischalten", _game.GetText("label_unlockArea"));
		Assert.Equal(50, GameFixture.User.Cash);
	}

	// The level's tooltips as the Game scene holds them: "-Tutorial" with nine tooltips and the collider that hides them.
	private TitorialToolTips tutorial(int level)
	{
		_user.CurrentLevel = level;
		// The root is built inactive, as in buildMap, so the tooltip script starts with its fields
		// set. The level is set first because the script reads CurrentLevel.
		GameObject root = new GameObject("-Tutorial");
		root.SetActive(false);
		TitorialToolTips tips = root.AddComponent<TitorialToolTips>();
		tips.Tooltips = Enumerable.Range(0, 9).Select(i => child(root, "tooltip_" + i, 0, 0)).ToArray();
		foreach (GameObject tip in tips.Tooltips)
		{
			child(child(tip, "1", 0, 0), "text1", 0, 0, typeof(TextMesh));
			child(child(tip, "2", 0, 0), "text2", 0, 0, typeof(TextMesh));
			tip.SetActive(false);
		}
		tips.Collid = child(root, "collider", 0, 0);
		tips.Collid.AddComponent<BoxCollider>().enabled = false;
		tips.Collid.AddComponent<dusableTutorialToolTop>()._tooltip = tips;
		// The hiding collider sits one unit in front of the camera, so a tap on screen reaches it.
		tips.Collid.transform.position = Camera.mainCamera.transform.position + new Vector3(0, 0, 1);
		root.SetActive(true);
		Driver.Step();
		return tips;
	}

	private string tip(string key, int width)
	{
		// Expected tooltip text: the language text wrapped at the same width the tooltip uses, 25
		// or 20 characters.
		return ConversionUtils.lineWrap(_game.GetText(key), width, true);
	}

	[Fact]
	public void TooltipsOfTheLevelShowOnceAndATapHidesThem()
	{
		TitorialToolTips tips = tutorial(1);
		Assert.True(tips.Tooltips[0].activeSelf);
		Assert.True(tips.Collid.collider.enabled);
		Assert.Equal(tip("arrow_tut_1_2", 25), find(tips.Tooltips[0], "2/text2").GetComponent<TextMesh>().text);
		// On level 1 the acid check shows nothing, while the first-star check shows tooltip 8.
		GameObject.Find("-Tutorial").SendMessage("CheckAcidTutorial");
		GameObject.Find("-Tutorial").SendMessage("CheckFirstStarTutorial");
		Assert.False(tips.Tooltips[6].activeSelf);
		Assert.True(tips.Tooltips[8].activeSelf);

		_host.Tap(tips.Collid);
		// A tap on the collider hides every tooltip and disables the collider. A later first-star
		// check does not show tooltip 8 again.
		Assert.False(tips.Collid.collider.enabled);
		Assert.True(tips.Tooltips.All(t => !t.activeSelf));
		GameObject.Find("-Tutorial").SendMessage("CheckFirstStarTutorial");
		Assert.False(tips.Tooltips[8].activeSelf);
		UnityEngine.Object.Destroy(tips.gameObject);
		Driver.Step();

		tips = tutorial(8);
		Assert.Equal(tip("arrow_tut_11", 20), find(tips.Tooltips[4], "1/text1").GetComponent<TextMesh>().text);
		GameObject.Find("-Tutorial").SendMessage("CheckAcidTutorial");
		GameObject.Find("-Tutorial").SendMessage("CheckGirlTutorial");
		Assert.Equal(tip("arrow_tut_7", 20), find(tips.Tooltips[6], "1/text1").GetComponent<TextMesh>().text);
		Assert.Equal(tip("arrow_tut_8", 20), find(tips.Tooltips[7], "1/text1").GetComponent<TextMesh>().text);
		Assert.False(tips.Tooltips[8].activeSelf);
	}

	// A scene flow launched as its callers launch it, run until its tasks are done: the scenes it loaded.
	private string[] flow<T>() where T : BaseBehaviour
	{
		// The ITask components on the main object. Tasks that already exist are excluded, so only
		// those added by the launch are counted.
		Func<ITask[]> tasks = () => _main.GetComponents<MonoBehaviour>().OfType<ITask>().ToArray();
		ITask[] before = tasks();
		int scenes = _host.LoadedScenes.Count;
		// The component is added and its Launch method is called by reflection.
		_main.AddComponent<T>().GetType().GetMethod("Launch").Invoke(_main.GetComponent<T>(), null);
		// The flow is done when every task it added has removed itself and at least one scene has
		// loaded. The 15 extra frames confirm that no new task appears afterwards.
		Assert.True(Driver.RunUntil(() => tasks().Except(before).Count() == 0 && _host.LoadedScenes.Count > scenes, 30f));
		Driver.Run(15);
		Assert.Empty(tasks().Except(before));
		return _host.LoadedScenes.Skip(scenes).ToArray();
	}

	[Fact]
	public void SceneFlowsRunTheirTasksToTheLast()
	{
		// A free life is used before an ordinary one, so starting the level leaves lives at 5 and
		// freeLives at 0.
		_game.freeLives = 1;
		Assert.Equal(new[] { "Loader", "Game" }, flow<LevelToGame>());
		Assert.Equal(5, _game.lives);
		Assert.Equal(0, _game.freeLives);

		// Returning to the map with no lives refills them to 5.
		_game.lives = 0;
		Assert.Equal(new[] { "Loader", "Map" }, flow<GameToMap>());
		Assert.Equal(5, _game.lives);
		// With MaxLevel 6, leaving the game goes to the Promo scene instead of the map.
		_user.MaxLevel = 6;
		Assert.Equal(new[] { "Promo" }, flow<GameToMap>());
		_game.lives = 0;
		Assert.Equal(new[] { "Loader", "Map" }, flow<PromoToMap>());
		Assert.Equal(5, _game.lives);
		Assert.Equal(new[] { "Promo" }, flow<MapToPromo>());
		Assert.Equal(new[] { "Promo" }, flow<GameToPromo>());

		// Restarting loads the game state again, restoring cash to 50 from the server, and leaves
		// no StartPopups component behind.
		_user.Cash = 0;
		Assert.Equal(new[] { "Loader", "Map" }, flow<ReInitGame2>());
		Assert.Equal(50, GameFixture.User.Cash);
		Assert.Null(_main.GetComponent<StartPopups>());
	}
}
