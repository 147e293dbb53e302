/*
 * Init reads the current level's layout and the game config and builds the grid from them; each
 * non-negative cell becomes a bubble that AddBubble parents, flags and registers in the obstacle
 * arrays, the static statistics and existingBubbles. Locks link to their neighbours only once the
 * grid is complete. Start then turns play on and passes on the top-row count, which Init must
 * already have filled. The statics are zeroed on every load, so they describe only the last level
 * built.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// builds the current level's layout into the hexagonal grid under -BulletsLayout
public class LevelGridLoader : BaseBehaviour {

	public static List<Material> _listOfBubbles = new List<Material>();
	public static List<string> _listOfBubblesNames = new List<string>();
	public static bool _grid_Contains_Bomb = false;
	public static int DISASTER_OBSTACLES = 0;
	public static int STATISTIC_BOMBS = 0;
	public static int STATISTIC_CTYSTAL = 0;
	public static int STATISTIC_HATHER = 0;
	public static int STATISTIC_INFECT = 0;

	// bubble templates and materials by bubble type, as Undo has them
	public GameObject[] BubblesTemplate;
	public Material[] BubblesMaterialsTemplate;
	public GameObject[] balls;
	public Material[] STANDARD_BUBBLE_MATERIALS;

	/// <summary>
	/// Six slots suffice: every type maps to a colour from 0 to 5 and each colour is stored once.
	/// </summary>
	public int[] existingBubbles = new int[6];
	public int existingBubblesCounter = 0;
	public int RandomExtraBubbleID;

	public ObstacleIce[] ice;
	public int ObstacleIceCounter = 0;
	public ObstacleBomb[] ObstaclesBomb;
	public int ObstacleBombCounter = 0;
	public ObstacleRotate[] ObstaclesRotate;
	public int ObstacleRoratrCounter = 0;
	public ObstacleSpawn[] spawn;
	public int ObstacleSpawnCounter = 0;
	public ObstacleInfect[] ObstaclesInfect;
	public int ObstacleInfectCounter = 0;

	private int topBubblesCounter = 0;

	protected override void Init () {
		ConfigModel config = _mainController.GetModel("Config") as ConfigModel;
		UserModel user = _mainController.GetModel("User") as UserModel;
		LoadLevel(config.GetLevel(user.CurrentLevel).layout, config.gameConfig);
	}

	void Start () {
		LevelControl.PLAY_LVL = true;
		GetComponent<GamePlayUserData>().UpdateColumsToWin(topBubblesCounter);
	}

	// layout: rows separated by ';', bubble types separated by ',', -1 (or anything not a type) an empty slot
	void LoadLevel (string layout, GameConfigData gameConfig) {
		// Rows may end in ';' or a newline, and empty entries are dropped, so "1,2;;3" gives two
		// rows.
		string[] rows = layout.Split(new char[] {';', '\n'}, StringSplitOptions.RemoveEmptyEntries);
		// The obstacle arrays take one slot per grid cell; with at most one bubble per cell, every
		// counter stays within them.
		int count = gameConfig.MaxRows * gameConfig.MaxColumns;
		Transform layoutTransform = GameObject.Find("-BulletsLayout").transform;
		List<ObstacleLock> locks = new List<ObstacleLock>();

		ice = new ObstacleIce[count];
		ObstaclesBomb = new ObstacleBomb[count];
		ObstaclesRotate = new ObstacleRotate[count];
		spawn = new ObstacleSpawn[count];
		ObstaclesInfect = new ObstacleInfect[count];
		_grid_Contains_Bomb = false;
		DISASTER_OBSTACLES = STATISTIC_BOMBS = STATISTIC_CTYSTAL = STATISTIC_HATHER = STATISTIC_INFECT = 0;

		// Rows beyond MaxRows and columns beyond MaxColumns are ignored.
		for (int row = 0; row < rows.Length && row < gameConfig.MaxRows; row++) {
			string[] cells = rows[row].Split(',');
			for (int column = 0; column < cells.Length && column < gameConfig.MaxColumns; column++) {
				int type;
				// A cell that is not an integer, or is negative, stays empty but still takes its
				// column, leaving a gap.
				if (int.TryParse(cells[column], out type) && type >= 0) {
					// Columns lie 0.5 apart, odd rows shift 0.25 right and each row sits 0.45
					// lower: row 1, column 2 lands at (1.25, -0.95) from the layout.
					Vector3 position = layoutTransform.position + new Vector3(column * 0.5f + (row % 2) * 0.25f, -0.5f - row * 0.45f, 0);
					AddBubble(CreateBubble(type, position), type, row == 0, layoutTransform, gameConfig, locks);
				}
			}
		}
		// Done only after every cell is placed, so all of a lock's neighbours already exist.
		foreach (ObstacleLock lockBubble in locks) {
			lockBubble.LockNeightbors();
		}
	}

	// fills the lists, counters and statistics the obstacle turn and the helpers read
	void AddBubble (GameObject go, int type, bool isMain, Transform layoutTransform, GameConfigData gameConfig, List<ObstacleLock> locks) {
		go.transform.parent = layoutTransform;
		DropTest drop = go.GetComponent<DropTest>();
		drop.BUBLE_TYPE = type;
		drop.toDelete = true;
		if (isMain) {
			drop.isMain = true;
			topBubblesCounter++;
		}
		AddExistingColor(type);

		if (go.GetComponent<ObstacleIce>()) {
			drop.isIceParrent = true;
			drop.haveIce = true;
			// The thawed material is indexed from type 11, so a type 13 bubble with ice thaws to
			// STANDARD_BUBBLE_MATERIALS[2].
			go.GetComponent<ObstacleIceChild>().lastMaterial = STANDARD_BUBBLE_MATERIALS[type - 11];
			go.GetComponent<ObstacleIceChild>().isActive = true;
			ice[ObstacleIceCounter++] = go.GetComponent<ObstacleIce>();
			STATISTIC_CTYSTAL++;
		}
		if (go.GetComponent<ObstacleBomb>()) {
			go.GetComponent<ObstacleBomb>().timeCounter = gameConfig.BombTime;
			ObstaclesBomb[ObstacleBombCounter++] = go.GetComponent<ObstacleBomb>();
			_grid_Contains_Bomb = true;
			STATISTIC_BOMBS++;
		}
		if (go.GetComponent<ObstacleRotate>()) {
			ObstaclesRotate[ObstacleRoratrCounter++] = go.GetComponent<ObstacleRotate>();
		}
		if (go.GetComponent<ObstacleSpawn>()) {
			spawn[ObstacleSpawnCounter++] = go.GetComponent<ObstacleSpawn>();
			STATISTIC_HATHER++;
		}
		if (go.GetComponent<ObstacleInfect>()) {
			ObstaclesInfect[ObstacleInfectCounter++] = go.GetComponent<ObstacleInfect>();
		}
		if (go.GetComponent<ObstacleInfectChild>()) {
			STATISTIC_INFECT++;
		}
		if (go.GetComponent<ObstacleLock>()) {
			locks.Add(go.GetComponent<ObstacleLock>());
		}
		// Instantiate names a copy after its template plus "(Clone)", so this counts instances of
		// DisasterBubble.
		if (go.name == "DisasterBubble(Clone)") {
			DISASTER_OBSTACLES++;
		}
	}

	GameObject CreateBubble (int type, Vector3 position) {
		GameObject go;
		// Type 10 keeps its template unrotated, gives its nest1 child the type and returns before
		// the rigidbody settings and AttractionControl removal below.
		if (type == 10) {
			go = Instantiate(BubblesTemplate[type], position, Quaternion.identity) as GameObject;
			go.transform.FindChild("nest1").GetComponent<DropTest>().BUBLE_TYPE = type;
			return go;
		}
		// Types 50 to 54 use templates 34 to 38, so 52 takes template 36, and keep the template's
		// own material.
		if (type >= 50 && type <= 54) {
			go = Instantiate(BubblesTemplate[type - 16], position, new Quaternion(0, 180, 0, 0)) as GameObject;
		} else if (type > 32 && type < 39) {
			// infected bubble: the colour bubble with the infection on it
			go = Instantiate(BubblesTemplate[type - 33], position, new Quaternion(0, 180, 0, 0)) as GameObject;
			// Templates and materials 0 to 5 share the index, so type 35 takes template 2 and
			// keeps material 2 as lastMaterial.
			InfectBubble(go, BubblesMaterialsTemplate[type - 33]);
		} else {
			go = Instantiate(BubblesTemplate[type], position, new Quaternion(0, 180, 0, 0)) as GameObject;
			go.renderer.sharedMaterial = BubblesMaterialsTemplate[type == 39 ? 32 : type];
			if (type == 39) {
				go.GetComponent<ObstacleInfectChild>().lastMaterial = BubblesMaterialsTemplate[1];
			}
		}
		if (go.GetComponent<AttractionControl>()) {
			Destroy(go.GetComponent<AttractionControl>());
		}
		go.rigidbody.isKinematic = true;
		go.rigidbody.useGravity = false;
		return go;
	}

	// puts the infection on a bubble; lastMaterial is put back when it is cured
	public ObstacleInfectChild InfectBubble (GameObject bubble, Material lastMaterial) {
		// The overlay, template 33, sits 0.2 toward negative z and is parented so it moves with
		// the bubble; AddBubble later counts the added ObstacleInfectChild in STATISTIC_INFECT.
		GameObject infection = Instantiate(BubblesTemplate[33], bubble.transform.position + new Vector3(0, 0, -0.2f), new Quaternion(0, 180, 0, 0)) as GameObject;
		infection.transform.parent = bubble.transform;
		bubble.name = "Inf";
		ObstacleInfectChild child = bubble.AddComponent<ObstacleInfectChild>();
		child.lastMaterial = lastMaterial;
		return child;
	}

	// existingBubbles holds the colours of the level (colour + 1), the shooter draws from them
	void AddExistingColor (int type) {
		// Type 17 gives (17 - 11) % 6 = 0 and is stored as 1; types 6 to 10, 23, 30 to 32 and from
		// 39 up give no colour.
		int color = -1;
		if (type < 6) {
			color = type;
		} else if (type > 10 && type < 23) {
			color = (type - 11) % 6;
		} else if (type > 23 && type < 30) {
			color = type - 24;
		} else if (type > 32 && type < 39) {
			color = type - 33;
		}
		if (color >= 0 && Array.IndexOf(existingBubbles, color + 1, 0, existingBubblesCounter) < 0) {
			existingBubbles[existingBubblesCounter++] = color + 1;
		}
	}
}
