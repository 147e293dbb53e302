/*
 * Builds the game scene for gameplay tests from named objects wired by reflection, then runs
 * level-loading and shot tests against it. The constructor boots to the map with a mobile account;
 * each test calls Play, which loads the "Game" level, sets the level and its layout in
 * GameFixture's config, creates every root object inactive, fills components' fields with Set, and
 * activates the roots together with -MainComponents last. Grid and At read the live grid by
 * collider state and hex position, and Shoot, Fire and Ready act through the Driver. Dispose
 * resets the Driver and disposes the host so the next test starts fresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Gameplay on the engine stand-in: the game scene's objects as the scripts look them up, the level from the server stand-in.
public partial class GameplayTests : IDisposable
{
	// level 1 (columnsToWin 14) laid out anew: a yellow pair at the top, stones (type 7) around it and a stone hanging
	// below it, beside where a shot up at x 3.75 lands; and a crystal (11), a bomb (8) and an infection (32) over plain bubbles
	const string HANGING = "7,7,7,7,7,7,-,0,0,-,7,7,7,7,7,7,7;-,-,-,-,-,-,7";
	/// <summary>
	/// Row 0: a crystal (11) at column 2, a bomb (8) at 6 and an infection (32) at 12; row 1 has a
	/// yellow at column 2 and reds at 11 and 12.
	/// </summary>
	const string OBSTACLES = "7,7,11,7,7,7,8,7,7,7,7,1,32,1,7,7,7;-,-,0,-,-,-,-,-,-,-,-,1,1";

	/// <summary>
	/// Material names in bubble-type order 0..5, used for the color materials and Count's prefixes.
	/// </summary>
	static readonly string[] Colors = { "yellow", "red", "lightblue", "green", "blue", "orange" };
	/// <summary>
	/// Root objects of the scene, activated together at the end of Play.
	/// </summary>
	readonly List<GameObject> _scene = new List<GameObject>();
	GameObject _main;

	readonly BubbleAgeHost _host = new BubbleAgeHost();

	// a new player's start as the example runs it: the boot chain to the map, a mobile account chosen
	public GameplayTests()
	{
		// The main object the boot chain leaves, used for popups and saved settings.
		_main = GameFixture.Boot("mobileBtn", _host).MainObject;
	}

	public void Dispose()
	{
		// The Driver is reset before the host goes, so no queued input outlives the test.
		Driver.Reset();
		_host.Dispose();
	}

	// an object of the scene, asleep (inactive) until the whole scene is built
	GameObject Make(string name, Transform parent, float x, float y, params Type[] types)
	{
		GameObject go = new GameObject(name);
		// Roots start inactive until Play activates them; children are active and wake with their
		// root.
		go.SetActive(parent != null);
		go.transform.position = new Vector3(x, y, 0);
		// The position is set before parenting, so x and y are world positions.
		go.transform.parent = parent;
		foreach (Type t in types)
		{
			go.AddComponent(t);
		}
		if (parent == null)
		{
			// Only roots are recorded; children follow their root's activation.
			_scene.Add(go);
		}
		return go;
	}

	// a button of the HUD, on the layer a tap on the field does not shoot through
	GameObject Hud(string name, Transform parent, float x, float y, params Type[] types)
	{
		GameObject go = Make(name, parent, x, y, types);
		// Layer 15 is in PlayerControler's _mask set in Play.
		go.layer = 15;
		return go;
	}

	/// <summary>
	/// fields alternates name and value; private fields are reached too. An unknown name makes
	/// GetField return null and SetValue then throws. The component is returned so callers can
	/// chain, as with .size.
	/// </summary>
	static T Set<T>(GameObject go, params object[] fields) where T : Component
	{
		T c = go.GetComponent<T>();
		for (int i = 0; i < fields.Length; i += 2)
		{
			typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, fields[i + 1]);
		}
		return c;
	}

	static Material Mat(string name)
	{
		return (Material)Resources.Load("GameplayTests/Materials/" + name, typeof(Material));
	}

	// the game scene, loaded as the map leaves for it (the first day's daily bonus closed): level `level` of the server, its layout replaced when one is given
	LevelGridLoader Play(int level, string layout)
	{
		// Closes the popup on top of the map, the first day's daily bonus, before leaving for the
		// game.
		_main.GetComponent<PopupManager>().HideLastPopup();
		Application.LoadLevel("Game");
		Driver.Step();
		// Set before the scene is built so its Start reads this level.
		GameFixture.User.CurrentLevel = level;
		if (layout != null)
		{
			// A null layout keeps the server's layout for the level.
			GameFixture.Config.GetLevel(level).layout = layout;
		}

		GameObject bubbles = (GameObject)Resources.Load("GameplayTests/Bubbles");
		Material[] colors = Colors.Select(Mat).ToArray();
		GameObject[] templates = new GameObject[40];
		Material[] materials = new Material[40];
		string[] names = { "YelowBubble", "RedBubble", "LightblueBubble", "GreenBubble", "BlueBubble", "OrangeBubble", "DisasterBubble", "StoneBubble", "BombBubble", "SwitchBubble" };
		for (int i = 0; i < 40; i++)
		{
			// Type index to template: 0..9 by name, 10..16 ice, 17..22 lock, 24..29 red spawner,
			// 32 full infection, 33 infection start; 23, 30, 31 and 34..39 have none.
			string name = i < 10 ? names[i] : i < 17 ? "IceBubble" : i < 23 ? "LockBubble" : i > 23 && i < 30 ? "SpawnBubbleRed" : i == 32 ? "InffectBubbleFull" : i == 33 ? "InffectBubbleBegin" : null;
			templates[i] = name == null ? null : bubbles.transform.Find(name).gameObject;
			// Materials: 0..5 colors, 11..16 "-Ice_f", 17..29 colors[(i - 17) % 6] (type 20 gives
			// colors[3], green), the rest "-obstacle".
			materials[i] = i < 6 ? colors[i] : i > 10 && i < 17 ? Mat("-Ice_f") : i > 16 && i < 30 ? colors[(i - 17) % 6] : Mat("-obstacle");
			// The infection-start template is left untagged and unmaterialed; it serves as the
			// effect template for stars, ground and dinos.
			if (templates[i] != null && name != "InffectBubbleBegin")
			{
				templates[i].tag = "bubble";
				templates[i].layer = 9;
				templates[i].renderer.sharedMaterial = materials[i];
			}
		}

		Transform none = null;
		// -MainComponents starts first (its Start reads the boosters that the other scripts' Start read) and wakes last (its bubbles look the others up)
		GameObject main = Make("-MainComponents", none, 0, 0, typeof(LevelControl), typeof(LevelGridLoader), typeof(GamePlayUserData), typeof(GamePlayGUIControl), typeof(PetsMainContoller), typeof(SaveUserRemote), typeof(GamePlayDeviceControll));
		GameObject area = Make("GamePlayArea", none, 5, -2, typeof(BoxCollider));
		// Pushed to z 1, behind the bubbles.
		area.transform.position = new Vector3(5, -2, 1);
		Set<BoxCollider>(area, "isTrigger", true).size = new Vector3(20, 20, 0.1f);
		// Layer 8 is in PlayerControler's _mask.
		area.layer = 8;
		foreach (float x in new float[] { 0.6f, 9.65f })
		{
			GameObject wall = Make("wall_collider", none, x, -2, typeof(BoxCollider));
			wall.GetComponent<BoxCollider>().size = new Vector3(0.2f, 12, 1);
			// Layer 14 is in the aim mask, so the aim line meets the walls.
			wall.layer = 14;
		}
		GameObject sounds = Make("-Sounds", none, 0, 0, typeof(GamePlaySoundCintroller));
		foreach (FieldInfo f in typeof(GamePlaySoundCintroller).GetFields())
		{
			AudioSource source = Make(f.Name, sounds.transform, 0, 0, typeof(AudioSource)).audio;
			// Each clip is loaded from Sounds/ under the field's name.
			source.clip = (AudioClip)Resources.Load("Sounds/" + f.Name, typeof(AudioClip));
			f.SetValue(sounds.GetComponent<GamePlaySoundCintroller>(), source);
		}
		Make("-Tutorial", none, 0, 0);
		Make("HatherCollider", none, 5, -3);
		GameObject layoutObject = Make("-BulletsLayout", none, 1, 0);
		Transform[] slots = new Transform[17];
		// Eighteen TopOfLayout markers but only 17 main slots; with the layout at x 1 the slots
		// lie at world x 1..9 every 0.5, matching At's columns.
		for (int i = 0; i < 18; i++)
		{
			GameObject topOfLayout = Make("TopOfLayout", layoutObject.transform, 0.75f + 0.5f * i, 0, typeof(SphereCollider), typeof(MeshRenderer));
			topOfLayout.tag = "TopOfLayout";
			topOfLayout.layer = 11;
			// TopOfLayout is on layer 11, in the aim mask.
			Set<SphereCollider>(topOfLayout, "radius", 0.2f);
			if (i < 17)
			{
				slots[i] = Make("MainSlot", layoutObject.transform, 1 + 0.5f * i, -0.5f).transform;
			}
		}

		GameObject[] boosters = new GameObject[5], specials = new GameObject[5];
		// Index 3 is the acid button, which GamePlayAcidController takes as buyAcid.
		string[] boosterNames = { "BuyColorBubble", "BuyEnergyBubble", "BuyLavaBubble", "buyAcidBtn", "BuyMeteorBubble" };
		string[] items = { "paint", "shock", "lava", "acid", "meteor" };
		for (int i = 0; i < 5; i++)
		{
			boosters[i] = Hud(boosterNames[i], none, -2, -i, typeof(Button), typeof(HUDTooltip), typeof(TextMesh), typeof(UserCurrencyRemote), typeof(UpdatePowerUpInGame), typeof(SimplePurchasableManager));
			Set<SimplePurchasableManager>(boosters[i], "objectName", items[i], "specialBubbleIndex", i, "priceTxt", boosters[i].GetComponent<TextMesh>(), "quantityText", boosters[i].GetComponent<TextMesh>());
			specials[i] = bubbles.transform.Find(new[] { "Color", "Energy", "Lava", "Acid", "Meteor" }[i] + "Bubble").gameObject;
			specials[i].tag = "bubble";
			specials[i].layer = 9;
			specials[i].renderer.sharedMaterial = Mat("-special");
		}
		// Only the acid button gets a ButtonSprite.
		boosters[3].AddComponent<ButtonSprite>();

		GameObject player = Make("-Player_Prefab", none, 0, 0, typeof(LineRenderer), typeof(Animation), typeof(PlayerControler), typeof(GameplazBubbleSwitcher), typeof(MultiRayCast), typeof(PlayerAnimationontroller));
		GameObject shooter = Make("TargetShooter", player.transform, 4.75f, -5);
		Make("bubbleeee", shooter.transform, 4.75f, -5);
		Make("circle_1", player.transform, 4.5f, -5.5f);
		Make("circle_2", player.transform, 5, -5.5f);
		GameObject switchPlane = Make("SwitchBubblePlane", player.transform, 6, -5.7f, typeof(BoxCollider));
		// Layer 13 is in _mask, so a tap on the swap plane is seen.
		switchPlane.layer = 13;
		switchPlane.collider.isTrigger = true;

		GamePlayUserData user = main.GetComponent<GamePlayUserData>();
		LevelGridLoader grid = main.GetComponent<LevelGridLoader>();
		LevelControl control = main.GetComponent<LevelControl>();
		PlayerControler pc = player.GetComponent<PlayerControler>();
		GameObject hud = Make("RightHudParent", none, 12, 0);
		GameObject helpers = Make("Helpers", Make("LeftHud", hud.transform, 12, 0).transform, 12, 0, typeof(HellpersController));
		GameObject[] helperButtons = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			helperButtons[i] = Hud("Helper" + i, helpers.transform, 12, -i, typeof(Button), typeof(HUDTooltip), typeof(MeshRenderer), typeof(UserCurrencyRemote), typeof(UpdatePowerUpInGame), typeof(SimplePurchasableManager));
			TextMesh text = Make("text", helperButtons[i].transform, 12, -i, typeof(TextMesh)).GetComponent<TextMesh>();
			// Helper0 is the undo helper, Helper1 look-up.
			Set<SimplePurchasableManager>(helperButtons[i], "objectName", i == 0 ? "undo" : "lookUp", "priceTxt", text, "quantityText", text);
		}
		HellpersController help = Set<HellpersController>(helpers, "_plerControler", pc, "buttonsArray", helperButtons, "CollidersToDisable", new Collider[0],
			"EnabledMAterial", Mat("helper"), "DisabledMaterial", Mat("-helper"));
		// the paid helpers beside them, whose icons the HUD switches on and off
		string[] icons = { "HatherIco", "DiffuseIco", "ImmprtalIco", "BurstIco", "CureIco" };
		Type[] paid = { typeof(Unhatch), typeof(Diffuse), typeof(Immortal), typeof(Burst), typeof(Cure) };
		for (int i = 0; i < 5; i++)
		{
			// Each icon field gets a HUD button named after its helper type, the names the tests
			// tap.
			Set<HellpersController>(helpers, icons[i], Hud(paid[i].Name, helpers.transform, 14, -i, typeof(BoxCollider), typeof(MeshRenderer), typeof(UserCurrencyRemote), paid[i]));
		}

		GameObject undo = Make("Undo", none, 0, 0, typeof(Undo), typeof(StarsControler));
		GameObject[] stars = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			stars[i] = Make("star" + i, undo.transform, 12 + i, 3, typeof(MeshRenderer), typeof(LineRenderer));
		}
		// All four stars give points; only the first three give lines and renderers.
		Set<StarsControler>(undo, "line1", stars[0].GetComponent<LineRenderer>(), "line2", stars[1].GetComponent<LineRenderer>(), "line3", stars[2].GetComponent<LineRenderer>(),
			"starsPoints", stars.Select(s => s.transform).ToArray(), "starsRender", stars.Take(3).Select(s => s.GetComponent<MeshRenderer>()).ToArray(), "starEffect", templates[33]);
		Set<Undo>(undo, "_STARS", undo.GetComponent<StarsControler>(), "_helpers", help, "UndoLock", Make("UndoLock", undo.transform, 0, 0),
			"BubblesTemplate", templates, "BubblesMaterialsTemplate", materials, "_playerControler", pc,
			"_levelControl", control, "_usterData", user, "_levelGrid", grid);
		// Set after the Undo component is filled, which itself takes the helpers.
		Set<HellpersController>(helpers, "_undo", undo.GetComponent<Undo>());

		GameObject popups = Make("GamePlayPopUp", none, 0, 0, typeof(GamePlayPopUp));
		GameObject[] popupTexts = new GameObject[8];
		for (int i = 0; i < 8; i++)
		{
			popupTexts[i] = Make("popup" + i, popups.transform, 5, 0, typeof(TextMesh));
		}
		Set<GamePlayPopUp>(popups, "_helpers", help, "popup", popupTexts);

		GameObject acid = Make("AcidPlant", none, -3, -5, typeof(GamePlayAcidController));
		GameObject getAcid = Make("BuyAcidBubble", acid.transform, -3, -4, typeof(BoxCollider), typeof(MeshRenderer));
		getAcid.layer = 13;
		getAcid.collider.isTrigger = true;
		// The acid plant's buy button is boosters[3], the same object as buyAcidBtn.
		Set<GamePlayAcidController>(acid, "buyAcid", boosters[3], "openAcid", Make("open", acid.transform, -3, -5), "closeAcid", Make("close", acid.transform, -3, -5),
			"GetAcidBubble", getAcid, "barGameObject", Make("bar", acid.transform, -3, -6));

		GameObject girl = Make("Girl", none, 11, -5, typeof(GirlControler), typeof(AudioSource));
		// she holds her bubble out, to be tapped, only when she has one
		GameObject girlBubble = Make("girlBubble", girl.transform, 11, -5), bubble = Make("bubble", girl.transform, 11, -4, typeof(MeshRenderer));
		GameObject getFree = Make("GetFreeBubble", girlBubble.transform, 11, -4, typeof(BoxCollider));
		getFree.layer = 13;
		getFree.collider.isTrigger = true;
		girlBubble.SetActive(false);
		bubble.SetActive(false);
		Set<GirlControler>(girl, "haamakObject", Make("hammock", girl.transform, 11, -5), "_girlSleep", Make("sleep", girl.transform, 11, -5), "_girlBubble", girlBubble,
			"_bubble", bubble, "_playerController", pc, "_levelGrid", grid, "_userData", user);

		Make("Shield", none, 7.75f, -3.5f, typeof(BoxCollider), typeof(GamePlayShieldCotrol)).GetComponent<BoxCollider>().size = new Vector3(2, 0.2f, 1);
		// A trigger 40 wide below the field at y -8.
		GameObject ground = Make("Ground", none, 5, -8, typeof(BoxCollider), typeof(TriggerControler));
		Set<BoxCollider>(ground, "isTrigger", true).size = new Vector3(40, 1, 2);
		Set<TriggerControler>(ground, "acid", acid.GetComponent<GamePlayAcidController>(), "_sounds", sounds.GetComponent<GamePlaySoundCintroller>(), "_userData", user, "DestroyEffect", templates[33]);

		Set<PetsMainContoller>(main, "_sound", sounds.GetComponent<GamePlaySoundCintroller>(), "playerData", user);
		foreach (string dino in new string[] { "flyingDino_01", "flyingDino_02", "blueDino_01", "blueDino_02", "redDino_01", "redDino_02" })
		{
			// Dinos start at x 100, off the field, until a test moves one.
			GameObject go = Make(dino, none, 100, 0, typeof(BoxCollider), typeof(Animation), dino.StartsWith("flying") ? typeof(FlyingPets) : typeof(DinoPets));
			if (dino.StartsWith("flying"))
			{
				Set<PetsMainContoller>(main, dino, Set<FlyingPets>(go, "_poitsFX", templates[33], "playerData", user));
			}
			else
			{
				Set<PetsMainContoller>(main, dino, Set<DinoPets>(go, "headCollider", go.GetComponent<BoxCollider>()));
			}
		}

		GameObject end = Make("EndMessage", none, 5, 0, typeof(GamePlayEndMessageController));
		Set<GamePlayEndMessageController>(end, "fadePlane", Make("fade", end.transform, 5, 0), "noBubblesObject", Make("noBubbles", end.transform, 5, 0),
			"disasterObject", Make("disaster", end.transform, 5, 0), "noStarsObject", Make("noStars", end.transform, 5, 0));
		GameObject gui = Make("Gui", none, 0, 3, typeof(TextMesh), typeof(BoxCollider));
		GameObject extra = Hud("buyExtraBubbles", gui.transform, -2, 2, typeof(Button), typeof(TextMesh), typeof(UserCurrencyRemote), typeof(BuyExtraBubbles));
		Set<BuyExtraBubbles>(extra, "headText", extra.GetComponent<TextMesh>(), "priceText", extra.GetComponent<TextMesh>());
		GameObject top = Make("TopCollider", none, 5, 3, typeof(BoxCollider));
		// The top collider starts disabled.
		top.GetComponent<BoxCollider>().enabled = false;
		Set<GamePlayUserData>(main, "SettingsCollider", gui.GetComponent<BoxCollider>(), "_grid", grid, "_LevelControl", control,
			"buyExtraBubbles", extra, "levelInfo", Make("levelInfo", gui.transform, 0, 3, typeof(TextMesh)).GetComponent<TextMesh>(),
			"endMessage", end.GetComponent<GamePlayEndMessageController>(), "_gameplayPopup", popups.GetComponent<GamePlayPopUp>(), "endGameCollider", Make("endGame", gui.transform, 0, 3),
			"_playerControler", pc, "TopCollider", top.GetComponent<BoxCollider>(), "TopBubblecCollider", Make("topBubbles", gui.transform, 0, 3));
		Set<GamePlayGUIControl>(main, "_scoreText", gui.GetComponent<TextMesh>(), "_playerBubbles", Make("bubbles", gui.transform, 0, 3, typeof(TextMesh)).GetComponent<TextMesh>());
		// The first six templates are the plain colored balls.
		Set<LevelGridLoader>(main, "BubblesTemplate", templates, "BubblesMaterialsTemplate", materials, "balls", templates.Take(6).ToArray(), "STANDARD_BUBBLE_MATERIALS", colors);
		Set<LevelControl>(main, "popup", popups.GetComponent<GamePlayPopUp>(), "_undo", undo.GetComponent<Undo>(), "_helpControll", help,
			"_bulletsLayout", layoutObject, "_scrollUpRayLine", Make("scrollUp", none, 0.8f, -4.6f).transform, "_scrollDownRayLine", Make("scrollDown", none, 0.8f, -3.6f).transform,
			"downColliders", Make("downColliders", none, 5, -6), "acid", acid.GetComponent<GamePlayAcidController>(), "_playerControler", pc,
			"_girlControl", girl.GetComponent<GirlControler>(), "MainSlots", slots);

		Transform[] spiders = { Make("spider0", player.transform, 1, -5, typeof(Animation)).transform, Make("spider1", player.transform, 9, -5, typeof(Animation)).transform };
		// The shot mask covers layers 8 (play area), 9 (bubbles), 13 (trigger buttons) and 15
		// (HUD).
		Set<PlayerControler>(player, "_switchBubbleAnimation", player.GetComponent<Animation>(), "SwithPlane", switchPlane.GetComponent<BoxCollider>(), "_undo", undo.GetComponent<Undo>(),
			"_lvlControl", control, "_levelControl", control, "_mask", (LayerMask)((1 << 8) | (1 << 9) | (1 << 13) | (1 << 15)),
			"_bullet_loading_time", 0.2f, "specialBalls", specials, "NestDestroyFX", templates[33], "actualBallSlot", shooter.transform,
			"nextBallSlot", Make("nextSlot", player.transform, 6, -5.7f).transform, "firstBallSlot", Make("firstSlot", player.transform, 7, -5.7f).transform,
			"playerData", user, "_userData", user, "_levelGrid", grid,
			"_girlController", girl.GetComponent<GirlControler>(), "paintButton", boosters[0], "shockButton", boosters[1], "lavaButton", boosters[2], "meteorButton", boosters[4],
			"acidController", acid.GetComponent<GamePlayAcidController>(), "_hellpers", help, "_spiderPositions", spiders, "LookUpCollider", new Collider[0]);
		// The aim mask covers bubbles (9), TopOfLayout (11) and walls (14).
		LayerMask aimed = (1 << 9) | (1 << 11) | (1 << 14);
		Set<MultiRayCast>(player, "goTransform", shooter.transform, "tmpPlane", Make("tmpPlane", player.transform, 0, 0, typeof(MeshRenderer)),
			"extraLineRenderer", Make("extraLine", player.transform, 0, 0, typeof(LineRenderer)).GetComponent<LineRenderer>(), "DotMaterials", new Material[7], "DotMaterialsExtra", new Material[7],
			"mask1", aimed, "RayCastCalulateMask", aimed);
		Set<PlayerAnimationontroller>(player, "_targetRotation", Make("aim", player.transform, 4.75f, -5).transform);
		Set<GamePlayDeviceControll>(main, "_aimSpeed", player.GetComponent<PlayerAnimationontroller>());
		GameObject sensivity = Hud("Sensivity", none, 12, 2, typeof(BoxCollider), typeof(TextMesh), typeof(SensivitySettings));
		Set<SensivitySettings>(sensivity, "_text", sensivity.GetComponent<TextMesh>());

		// the scene wakes as a loaded scene does: every object is in place before the first Awake
		_scene.Remove(main);
		_scene.Add(main);
		foreach (GameObject go in _scene)
		{
			go.SetActive(true);
		}
		return grid;
	}

	static List<DropTest> Grid()
	{
		// Only bubbles with an enabled collider count as on the grid.
		return GameObject.Find("-BulletsLayout").GetComponentsInChildren<DropTest>().Where(d => d.collider.enabled).ToList();
	}

	DropTest At(int column, int row)
	{
		// Column 7, row 0 with the layout at (1, 0) gives (4.5, -0.5); column 6, row 1 gives
		// (4.25, -0.95), odd rows shifted 0.25 and rows 0.45 apart.
		Vector3 p = GameObject.Find("-BulletsLayout").transform.position + new Vector3(column * 0.5f + (row % 2) * 0.25f, -0.5f - row * 0.45f, 0);
		// Null when no bubble is within 0.05 of the cell.
		return Grid().FirstOrDefault(d => Vector3.Distance(d.transform.position, p) < 0.05f);
	}

	// waits until the shooter is loaded and may shoot, then taps: the shot goes straight up from x 3.75 of the layout
	void Shoot()
	{
		Ready();
		Fire();
	}

	static void Fire()
	{
		// World (5, -3), where Drag also starts.
		Driver.Tap(Camera.mainCamera.WorldToScreenPoint(new Vector3(5, -3, 0)));
	}

	void Ready()
	{
		// Waits up to 10 seconds for the shooter to be free and loaded, then 40 more frames before
		// acting.
		Assert.True(Driver.RunUntil(() => !PlayerControler.freezeShoot && GameObject.Find("-Player_Prefab").GetComponent<PlayerControler>().actualBall != null, 10f));
		Driver.Run(40);
	}

	[Fact]
	public void LevelLayoutLoadsIntoTheHexGrid()
	{
		LevelGridLoader grid = Play(8, null);
		Driver.Run(2);
		string[] rows = GameFixture.Config.GetLevel(8).layout.Split(';');
		// Every cell not starting with "-" holds a bubble.
		int cells = rows.Sum(r => r.Split(',').Count(c => !c.StartsWith("-")));
		Assert.Equal(cells, Grid().Count);
		// The top row's 17 bubbles are the main ones.
		Assert.Equal(17, Grid().Count(d => d.isMain));
		Assert.Equal(8, At(2, 2).BUBLE_TYPE);
		// The bomb's counter starts at 30.
		Assert.Equal("30", At(2, 2).transform.FindChild("New Text").GetComponent<TextMesh>().text);
		Assert.Equal(1, grid.ObstacleBombCounter);
		Assert.Equal(1, grid.ObstacleRoratrCounter);
		Assert.Equal(1, grid.ObstacleIceCounter);
		Assert.Equal(1, grid.ObstacleSpawnCounter);
		Assert.True(At(4, 6).isIceParrent);
		Assert.True(At(9, 5).isObstacle);
		// All six colors 1..6 exist on the level.
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, grid.existingBubbles.Take(grid.existingBubblesCounter).OrderBy(c => c));
		Assert.True(LevelControl.PLAY_LVL);
	}

	[Fact]
	public void ShotIntoAGroupOfThreePopsItAndScores()
	{
		Play(1, HANGING);
		GamePlayUserData user = GameObject.Find("-MainComponents").GetComponent<GamePlayUserData>();
		DropTest left = At(7, 0), right = At(8, 0);
		int score = user.playerScore;
		Shoot();
		// The shot lands beside the yellow pair and makes three, so both go.
		Assert.True(Driver.RunUntil(() => left == null && right == null, 5f));
		Assert.True(user.playerScore >= score + 15);
		Assert.Null(At(7, 1));
		// The pair's two top cells are now holes.
		Assert.Equal(2, user.currentTopDropedBubbles);
	}

	[Fact]
	public void UnconnectedBubbleFallsAndScores()
	{
		Play(1, HANGING);
		GamePlayUserData user = GameObject.Find("-MainComponents").GetComponent<GamePlayUserData>();
		DropTest stone = At(6, 1);
		Shoot();
		// The stone is first tagged as dropped, then destroyed.
		Assert.True(Driver.RunUntil(() => stone.tag == "bubbledroped", 5f));
		int score = user.playerScore;
		Assert.True(Driver.RunUntil(() => stone == null, 5f));
		// The score at the stone's removal is exactly 200.
		Assert.Equal(score + 200, user.playerScore);
		// A stone still hanging from the top row stays.
		Assert.NotNull(At(5, 0));
	}

	[Fact]
	public void ObstacleTurnRunsAfterAShot()
	{
		Play(1, OBSTACLES);
		DropTest frozen = At(2, 1);
		Shoot();
		// Waits until the shot lands at (7, 1).
		Assert.True(Driver.RunUntil(() => At(7, 1) != null, 5f));
		Driver.Run(10);
		// One obstacle turn counts the bomb down from 30 to 29.
		Assert.Equal("29", At(6, 0).transform.FindChild("New Text").GetComponent<TextMesh>().text);
		Assert.Equal("-Ice_f", frozen.renderer.sharedMaterial.name);
		Assert.Equal(11, frozen.BUBLE_TYPE);
		// Exactly one bubble is infected, showing the infection's start effect.
		Assert.Equal(1, Grid().Count(d => d.name == "Inf" && d.BUBLE_TYPE == 34 && d.transform.FindChild("InffectBubbleBegin(Clone)")));
	}

	[Fact]
	public void PopBesideFourCrystalsThawsThemAll()
	{
		// a yellow pair hangs from four yellow crystals (11): two in the top row, one on each side
		Play(1, "7,7,7,7,7,7,7,11,11,7,7,7,7,7,7,7,7;-,-,-,-,-,-,11,0,11;-,-,-,-,-,-,-,0");
		DropTest[] crystals = { At(7, 0), At(8, 0), At(6, 1), At(8, 1) };
		Shoot();
		// Every crystal turns back to plain yellow.
		Assert.True(Driver.RunUntil(() => crystals.All(c => c.renderer.sharedMaterial.name == "yellow"), 5f));
		Assert.Null(At(7, 1));
	}

	[Fact]
	public void WonLevelIsSavedOnTheServerAndTheResultShown()
	{
		// five bubbles left in the top row of level 1 (columnsToWin 14): two more holes win it; the server opens level 2
		Play(1, "7,7,7,-,-,-,-,0,0");
		Shoot();
		// Up to 40 seconds for the end of level and the server round trip.
		Assert.True(Driver.RunUntil(() => GameObject.Find("Result_popup(Clone)") != null, 40f));
		ResultData result = GameObject.Find("Result_popup(Clone)").GetComponent<ResultPopup>().resultData;
		Assert.True(result.result);
		Assert.True(result.stars > 0);
		// Gold won is ten per star.
		Assert.Equal(result.stars * 10, result.goldWon);
		Assert.True(GameFixture.Game.levelComplete);
	}
}
