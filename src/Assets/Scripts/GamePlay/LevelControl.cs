/*
 * Runs the bubble board of a shooter level: it pops matched bubbles, drops bubbles that have lost
 * support, advances ice and spawner obstacles on a repeating shot cycle, snapshots the board for
 * undo, and scrolls the bubble layout. After a shot, DestroyBubbles scores the pending pop list.
 * After 0.05 s DropBubbles tests support from the top slots and releases unsupported bubbles as
 * physics bodies. Then ScrollBubbles casts two rays to choose a scroll direction, and Update moves
 * the layout a step each frame until the scroll distance is used up. Static flags such as
 * PlayerControler.freezeShoot, the pop counter and the destroy list are shared with other
 * components.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelControl : MonoBehaviour
{
	/// <summary>
	/// Bubbles gathered for popping. DestroyBubbles handles and clears this list after each shot,
	/// and Start clears it when a level loads.
	/// </summary>
	public static List<GameObject> OBJESTS_TO_DESTROY = new List<GameObject>();

	public static Vector3[,] LEVEL_VIEW_GRID = new Vector3[4, 17];

	/// <summary>
	/// Counts the bubbles released in one DropBubbles pass. It is reset at the end of that pass, so
	/// the popups and acid bar only see the current drop.
	/// </summary>
	private static int actualDropCounter = 0;

	/// <summary>
	/// Size of the current match. DestroyBubbles pops only at 3 or more and compares it with
	/// GOOD_POP and GREAT_POP to pick a popup.
	/// </summary>
	public static int actualPopCounter = 0;

	public static int _allbubblesCounter = 0;

	public static bool canUndo = true;

	/// <summary>
	/// While true, Update raises the layout 0.225 per frame until PLAY_LVL is set.
	/// </summary>
	public static bool isGameLoading = true;

	public static bool PLAY_LVL = false;

	public static List<List<Vector3>> INFFECT_LIST = new List<List<Vector3>>();

	public static bool canScrollBubles = false;

	private PetsMainContoller petsController;

	public GamePlayPopUp popup;

	public Undo _undo;

	public HellpersController _helpControll;

	public Transform _textPointPleace;

	public GameObject bubbleSlotEffect;

	public static GameObject[] _allBubbles;

	/// <summary>
	/// Bubbles whose DropTest.isMain is set, gathered by DestroyTopBubblesOnStart.
	/// _TopofBubblesCount is kept equal to this list's length so random indexes stay in range.
	/// </summary>
	public List<GameObject> _TopBubbles = new List<GameObject>();

	public int _TopofBubblesCount;

	/// <summary>
	/// At most one of the two scroll flags is set by ScrollBubbles. Update consumes it and clears
	/// both when the move ends.
	/// </summary>
	private bool _allowToScrollDown;

	private bool _allowToScrollUp;

	public GameObject _bulletsLayout;

	public Transform _scrollUpRayLine;

	public Transform _scrollDownRayLine;

	private float _ScrollValue;

	private Ray _ray;

	private RaycastHit _hit;

	private Ray _ray2;

	private RaycastHit _hit2;

	private GamePlayGUIControl _gameplayGUI;

	private bool isLevelStart = true;

	/// <summary>
	/// Shot-cycle position, checked before each increment. Starting at 2, a check at 5 resets it to
	/// 1 and the increment makes it 2 again, so checks run 2, 3, 4, 5, 2 and so on.
	/// </summary>
	public int _primaryShootCounter = 2;

	public GameObject ScoreFx;

	public GameObject downColliders;

	public GamePlayAcidController acid;

	public GameObject FxSlot;

	private GamePlayUserData _userData;

	private GamePlaySoundCintroller _soundControler;

	public PlayerControler _playerControler;

	public GirlControler _girlControl;

	public Transform MainSlotsParent;

	public Transform[] MainSlots;

	private LevelGridLoader _levelGrid;

	/// <summary>
	/// Distance of the scroll still to run. For example, from 0 an upward scroll adds 0.45, and
	/// Update spends it in four 0.1125 steps before it drops below 0.005.
	/// </summary>
	private float displacement_y;

	public bool canSpawnBubbles;

	private bool canSpawn;

	/// <summary>
	/// Collects the top-row bubbles, then destroys up to count of them at random. The loop ends
	/// early once none are left.
	/// </summary>
	public void DestroyTopBubblesOnStart(int count)
	{
		_allBubbles = GameObject.FindGameObjectsWithTag("bubble");
		foreach (GameObject bubble in _allBubbles)
		{
			if (bubble.GetComponent<DropTest>().isMain)
			{
				_TopofBubblesCount++;
				_TopBubbles.Add(bubble);
			}
		}
		for (int j = 0; j < count && _TopofBubblesCount > 0; j++)
		{
			DestroyRanbomBubble();
		}
	}

	/// <summary>
	/// If the picked entry was already destroyed, it stays in the list and the method retries with
	/// a new random index.
	/// </summary>
	private void DestroyRanbomBubble()
	{
		int index = UnityEngine.Random.Range(0, _TopofBubblesCount);
		if (_TopBubbles[index])
		{
			UnityEngine.Object.Destroy(_TopBubbles[index].gameObject);
			_TopBubbles.RemoveAt(index);
			_TopofBubblesCount--;
		}
		else
		{
			DestroyRanbomBubble();
		}
	}

	/// <summary>
	/// The two rays point right from the scroll marker positions as they are at Awake. Later moves
	/// of those transforms do not change them.
	/// </summary>
	private void Awake()
	{
		isGameLoading = true;
		PLAY_LVL = false;
		DisableDownColliders();
		_ray = new Ray(_scrollUpRayLine.position, Vector3.right);
		_ray2 = new Ray(_scrollDownRayLine.position, Vector3.right);
		_ScrollValue = _bulletsLayout.transform.position.y;
		ScrollBubbles();
	}

	/// <summary>
	/// Shooting stays frozen until loading ends. A first ScrollBubbles runs again after one second
	/// through StartScrollDelay.
	/// </summary>
	private void Start()
	{
		_primaryShootCounter = 2;
		_levelGrid = gameObject.GetComponent<LevelGridLoader>();
		canUndo = false;
		_userData = gameObject.GetComponent<GamePlayUserData>();
		_soundControler = GameObject.Find("-Sounds").GetComponent<GamePlaySoundCintroller>();
		_gameplayGUI = gameObject.GetComponent<GamePlayGUIControl>();
		petsController = gameObject.GetComponent<PetsMainContoller>();
		PlayerControler.freezeShoot = true;
		StartCoroutine(StartScrollDelay());
		OBJESTS_TO_DESTROY.Clear();
	}

	private IEnumerator StartScrollDelay()
	{
		yield return new WaitForSeconds(1f);
		PlayerControler.freezeShoot = true;
		ScrollBubbles();
	}

	public static void IncreaseCounter(int count)
	{
		actualPopCounter += count;
	}

	public static void RestartCounter()
	{
		actualPopCounter = 0;
	}

	/// <summary>
	/// Records every bubble for Undo: type, position, ice parent/child state, ice child count and
	/// bomb timer, with -1 meaning not applicable. It also clears the isChecked/toDelete marks left
	/// by the last drop test and rebuilds the list of distinct bubble materials, skipping names
	/// that start with "-" or "x". The player's bubbles, top-row count, score and layout position
	/// are stored too, then WaitToAllowUndo starts.
	/// </summary>
	public void ResetFlags()
	{
		_undo.DropedbubblesToRestore.Clear();
		LevelGridLoader._listOfBubbles.Clear();
		LevelGridLoader._listOfBubblesNames.Clear();
		_allBubbles = GameObject.FindGameObjectsWithTag("bubble");
		_allbubblesCounter = 0;
		foreach (GameObject bubble in _allBubbles)
		{
			DropTest dropTest = bubble.GetComponent<DropTest>();
			if (dropTest.isIceParrent)
			{
				int iceChildCount = bubble.GetComponent<ObstacleIce>().listOfChilds.Count;
				bool isActive = bubble.GetComponent<ObstacleIceChild>().isActive;
				_undo.AddElement(dropTest.BUBLE_TYPE, bubble.transform.position, true, isActive, iceChildCount, -1);
			}
			else
			{
				if (dropTest.haveIce)
				{
					if (bubble.GetComponent<ObstacleIceChild>().isActive)
					{
						_undo.AddElement(dropTest.BUBLE_TYPE, bubble.transform.position, false, true, -1, -1);
					}
					else
					{
						_undo.AddElement(dropTest.BUBLE_TYPE, bubble.transform.position, false, false, -1, -1);
					}
				}
				else
				{
					if (LevelGridLoader._grid_Contains_Bomb)
					{
						ObstacleBomb bomb;
						if ((bool)(bomb = bubble.GetComponent<ObstacleBomb>()))
						{
							_undo.AddElement(dropTest.BUBLE_TYPE, bubble.transform.position, false, false, -1, bomb.timeCounter);
						}
						else
						{
							_undo.AddElement(dropTest.BUBLE_TYPE, bubble.transform.position, false, false, -1, -1);
						}
					}
					else
					{
						_undo.AddElement(dropTest.BUBLE_TYPE, bubble.transform.position, false, false, -1, -1);
					}
				}
			}
			if (dropTest.isChecked)
			{
				dropTest.isChecked = false;
			}
			dropTest.toDelete = false;
			if (!LevelGridLoader._listOfBubblesNames.Contains(bubble.renderer.sharedMaterial.name) && bubble.renderer.sharedMaterial.name.Substring(0, 1) != "-" && bubble.renderer.sharedMaterial.name.Substring(0, 1) != "x")
			{
				LevelGridLoader._listOfBubbles.Add(bubble.renderer.sharedMaterial);
				LevelGridLoader._listOfBubblesNames.Add(bubble.renderer.sharedMaterial.name);
			}
		}
		_undo.bubblesCount = _userData.playerBubbles;
		_undo.currentSlots = _userData.currentTopDropedBubbles;
		_undo.score = _userData.playerScore;
		_undo.layoutPosition = _bulletsLayout.transform.position;
		StartCoroutine("WaitToAllowUndo");
	}

	/// <summary>
	/// Keeps undo off for 1.5 s after a snapshot, then unfreezes shooting and turns undo back on.
	/// </summary>
	private IEnumerator WaitToAllowUndo()
	{
		_undo.DisableUndoButton();
		canUndo = false;
		yield return new WaitForSeconds(1.5f);
		PlayerControler.freezeShoot = false;
		canUndo = true;
		_undo.EnableUndoButton();
	}

	public void StopActualScroll()
	{
		PlayerControler.freezeShoot = false;
		_allowToScrollDown = false;
		_allowToScrollUp = false;
	}

	/// <summary>
	/// A match of 3 or more raises the multiplier by its base value. A smaller match resets it to
	/// base, so the first pop after a miss scores base per bubble and the next scores twice base.
	/// Either way, DropBubbles runs after 0.05 s.
	/// </summary>
	public void DestroyBubbles()
	{
		if (actualPopCounter >= GamePlayUserData.GOOD_POP)
		{
			if (actualPopCounter < GamePlayUserData.GREAT_POP)
			{
				popup.ShowPopup(0);
			}
			else
			{
				popup.ShowPopup(2);
			}
		}
		if (actualPopCounter >= 3)
		{
			petsController.IncreaseDino();
			foreach (GameObject item in OBJESTS_TO_DESTROY)
			{
				DropTest dropTest;
				if (item.GetComponent<DropTest>())
				{
					dropTest = item.GetComponent<DropTest>();
				}
				else
				{
					continue;
				}
				// Only bubbles marked isChecked by the match test are handled. Unmarked entries
				// stay on the board.
				if (dropTest.isChecked)
				{
					if (dropTest.isMain)
					{
						_userData.IncreaseTopBubbles();
					}
					ObstacleSpawn spawn;
					// A spawner obstacle is not destroyed. Its component and its "moutch" child
					// are removed and it is retagged as a plain bubble.
					if ((bool)(spawn = item.GetComponent<ObstacleSpawn>()))
					{
						spawn.isActive = false;
						UnityEngine.Object.Destroy(item.GetComponent<ObstacleSpawn>());
						UnityEngine.Object.Destroy(item.transform.FindChild("moutch").gameObject);
						item.tag = "bubble";
					}
					else
					{
						_userData.AddPlayerScore(GamePlayUserData._actualGameplayMultiplier);
						// The collider is turned off at once, so physics queries stop seeing the
						// bubble before its delayed destroy of 0.05 to 0.2 s.
						item.collider.enabled = false;
						UnityEngine.Object.Destroy(item, UnityEngine.Random.Range(0.05f, 0.2f));
					}
				}
			}
			_soundControler.PlayPopSound();
			GamePlayUserData._actualGameplayMultiplier += GamePlayUserData._baseGameplayMultiplier;
		}
		else
		{
			GamePlayUserData._actualGameplayMultiplier = GamePlayUserData._baseGameplayMultiplier;
			petsController.DecreaseDino();
		}
		StartCoroutine(DropTestDelay());
		ScrollBubbles();
		OBJESTS_TO_DESTROY.Clear();
		DropTest.DESTROY_DELAY_TIME = 0f;
	}

	/// <summary>
	/// Calls TestNeightborsDrop on the bubble found at each top slot, which marks supported bubbles
	/// as isChecked. Every bubble that is unmarked, not being deleted and has no AttractionControl
	/// is then dropped. Drop popups need a count strictly above GOOD_DROP. The tail of the method
	/// runs the same shot cycle as SpecialObstacleTest before scheduling a scroll.
	/// </summary>
	public void DropBubbles()
	{
		_allBubbles = GameObject.FindGameObjectsWithTag("bubble");
		foreach (Transform slot in MainSlots)
		{
			if (Physics.CheckSphere(slot.position, 0.1f))
			{
				// Only the first overlapping collider is tested. A slot whose first hit is not
				// tagged "bubble" starts no support test.
				Collider[] colliders = Physics.OverlapSphere(slot.position, 0.1f);
				if (colliders[0].gameObject.tag == "bubble")
				{
					colliders[0].gameObject.GetComponent<DropTest>().TestNeightborsDrop();
				}
			}
		}
		foreach (GameObject bubble in _allBubbles)
		{
			if (!bubble.GetComponent<DropTest>().toDelete && !bubble.GetComponent<DropTest>().isChecked && !bubble.GetComponent<AttractionControl>())
			{
				actualDropCounter++;
				ObstacleSpawn spawn;
				if ((bool)(spawn = bubble.GetComponent<ObstacleSpawn>()))
				{
					spawn.isActive = false;
				}
				else if (bubble.name == "BombBubble(Clone)")
				{
					// Removing the bomb component keeps a falling bomb bubble from acting as a
					// bomb.
					UnityEngine.Object.Destroy(bubble.GetComponent<ObstacleBomb>());
				}
				StartCoroutine(RandomDropTestDelay(bubble));
			}
		}
		if (actualDropCounter > 0)
		{
			_girlControl.UpdateGirl(1);
			acid.UpdateAcidBaar(actualDropCounter);
		}
		if (actualDropCounter > GamePlayUserData.GOOD_DROP)
		{
			if (actualDropCounter < GamePlayUserData.GREAT_DROP)
			{
				popup.ShowPopup(1);
			}
			else
			{
				popup.ShowPopup(3);
			}
		}
		actualDropCounter = 0;
		if (!GamePlayUserData.isLevelCompeed)
		{
			StartCoroutine(bombDelay());
		}
		_playerControler.StartInfection();
		// Ice spreads at checks 2 and 4 when stoneOfIceDelay is 0, and only at 4 when it is above
		// 0. Each spread clears ObstacleIce.isFreezed first, and CheckBurst reads it again later.
		if (_primaryShootCounter == 5)
		{
			_primaryShootCounter = 1;
		}
		else if (_primaryShootCounter == 4 || _primaryShootCounter == 2)
		{
			if (_userData.stoneOfIceDelay == 0)
			{
				ObstacleIce.isFreezed = false;
				foreach (ObstacleIce obstacleIce in _levelGrid.ice)
				{
					if (obstacleIce)
					{
						obstacleIce.StartInfection();
					}
				}
				StartCoroutine(CheckBurst());
			}
			if (_userData.stoneOfHatcher > 0)
			{
				canSpawnBubbles = true;
			}
		}
		if (_primaryShootCounter == 4 && _userData.stoneOfIceDelay > 0)
		{
			ObstacleIce.isFreezed = false;
			foreach (ObstacleIce obstacleIce in _levelGrid.ice)
			{
				if (obstacleIce)
				{
					obstacleIce.StartInfection();
				}
			}
			StartCoroutine(CheckBurst());
		}
		// With no hatcher stone, spawning is allowed on every shot. With one, spawning is allowed
		// only at checks 2 and 4.
		if (_userData.stoneOfHatcher == 0)
		{
			canSpawnBubbles = true;
		}
		_primaryShootCounter++;
		StartCoroutine(ScrollBubblesDelay());
	}

	/// <summary>
	/// Turns on the burst helper if ObstacleIce.isFreezed is true again 0.5 s after an ice spread
	/// cleared it.
	/// </summary>
	private IEnumerator CheckBurst()
	{
		yield return new WaitForSeconds(0.5f);
		if (ObstacleIce.isFreezed)
		{
			_helpControll.EnableBurst();
		}
	}

	/// <summary>
	/// Advances the shot cycle and its ice and spawn effects without dropping or scrolling.
	/// </summary>
	public void SpecialObstacleTest()
	{
		if (_primaryShootCounter == 5)
		{
			_primaryShootCounter = 1;
		}
		else if (_primaryShootCounter == 2 || _primaryShootCounter == 4)
		{
			if (_userData.stoneOfIceDelay == 0)
			{
				ObstacleIce.isFreezed = false;
				foreach (ObstacleIce obstacleIce in _levelGrid.ice)
				{
					if (obstacleIce)
					{
						obstacleIce.StartInfection();
					}
				}
				StartCoroutine(CheckBurst());
			}
			if (_userData.stoneOfHatcher > 0)
			{
				canSpawnBubbles = true;
			}
		}
		if (_primaryShootCounter == 4 && _userData.stoneOfIceDelay > 0)
		{
			ObstacleIce.isFreezed = false;
			foreach (ObstacleIce obstacleIce in _levelGrid.ice)
			{
				if (obstacleIce)
				{
					obstacleIce.StartInfection();
				}
			}
			StartCoroutine(CheckBurst());
		}
		if (_userData.stoneOfHatcher == 0)
		{
			canSpawnBubbles = true;
		}
		_primaryShootCounter++;
	}

	private IEnumerator bombDelay()
	{
		yield return new WaitForSeconds(0.001f);
		_playerControler.CheckBombObstacles();
	}

	/// <summary>
	/// Tests support from every live top-row bubble instead of the slot positions. The acid bar is
	/// updated even with a count of zero, and shooting is unfrozen at the end.
	/// </summary>
	public void DropBubblesImmediately()
	{
		int droppedCount = 0;
		_allBubbles = GameObject.FindGameObjectsWithTag("bubble");
		foreach (GameObject bubble in _allBubbles)
		{
			DropTest dropTest = bubble.GetComponent<DropTest>();
			if (dropTest.isMain && !bubble.GetComponent<AttractionControl>() && !dropTest.toDelete)
			{
				bubble.GetComponent<DropTest>().TestNeightborsDrop();
			}
		}
		foreach (GameObject bubble in _allBubbles)
		{
			if (!bubble.GetComponent<DropTest>().toDelete && !bubble.GetComponent<AttractionControl>() && !bubble.GetComponent<DropTest>().isChecked)
			{
				StartCoroutine(RandomDropTestDelay(bubble));
				droppedCount++;
			}
		}
		acid.UpdateAcidBaar(droppedCount);
		if (droppedCount > 0)
		{
			_girlControl.UpdateGirl(1);
		}
		StartCoroutine(ScrollBubblesDelay());
		PlayerControler.freezeShoot = false;
	}

	/// <summary>
	/// Drops every tagged bubble without an AttractionControl regardless of support, and freezes
	/// shooting.
	/// </summary>
	private void EndDropAllBubbles()
	{
		_allBubbles = GameObject.FindGameObjectsWithTag("bubble");
		foreach (GameObject bubble in _allBubbles)
		{
			if (!bubble.GetComponent<AttractionControl>())
			{
				StartCoroutine(RandomDropTestDelay(bubble));
			}
		}
		PlayerControler.freezeShoot = true;
	}

	private IEnumerator WaitForAllowToSpawn()
	{
		yield return new WaitForSeconds(1.2f);
		canSpawnBubbles = true;
	}

	/// <summary>
	/// If the lower ray hits nothing, the method returns without scrolling. A hit that is neither
	/// tagged "bubble" nor on layer 9 starts a downward scroll. Otherwise a bubble on layer 9 hit
	/// by the upper ray starts an upward scroll. Spawners are triggered only in that upper-ray
	/// branch.
	/// </summary>
	public void ScrollBubbles()
	{
		if (!Physics.Raycast(_ray2, out _hit2, 30f))
		{
			return;
		}
		if (_hit2.collider.gameObject.tag != "bubble" && _hit2.collider.gameObject.layer != 9 && !_allowToScrollUp)
		{
			canScrollBubles = true;
			displacement_y -= 0.45f;
			_allowToScrollDown = true;
			_allowToScrollUp = false;
			PlayerControler.freezeShoot = true;
		}
		else if (Physics.Raycast(_ray, out _hit, 30f) && !_allowToScrollDown)
		{
			if (_hit.collider.gameObject.tag == "bubble" && _hit.collider.gameObject.layer == 9)
			{
				canScrollBubles = true;
				displacement_y += 0.45f;
				_allowToScrollUp = true;
				_allowToScrollDown = false;
				PlayerControler.freezeShoot = true;
			}
			if (canSpawnBubbles)
			{
				canSpawnBubbles = false;
				StartCoroutine(SpawnBubbeDelay());
			}
		}
		// The look helper is shown whenever the layout sits above y = 0.
		if (_bulletsLayout.transform.position.y > 0f)
		{
			_helpControll.EnableLook();
		}
		else
		{
			_helpControll.DisableLook();
		}
	}

	private IEnumerator SpawnBubbeDelay()
	{
		yield return new WaitForSeconds(0.1f);
		SpawnDelay();
	}

	/// <summary>
	/// Shared spawn start points and reserved slots are cleared before any spawner prepares, so
	/// reservations from the previous round are gone.
	/// </summary>
	private void SpawnDelay()
	{
		if (_levelGrid.ObstacleSpawnCounter <= 0)
		{
			return;
		}
		ObstacleSpawn.StartPoints.Clear();
		ObstacleSpawn.reservdSlots.Clear();
		for (int i = 0; i < _levelGrid.ObstacleSpawnCounter; i++)
		{
			if (_levelGrid.spawn[i])
			{
				_levelGrid.spawn[i].PreapareToSpawn();
			}
		}
	}

	/// <summary>
	/// When PLAY_LVL is set during loading, the dino and down colliders are switched on and
	/// shooting is unfrozen. In a downward scroll the layout only moves while its y is above 0, but
	/// the remaining distance still shrinks each frame.
	/// </summary>
	private void Update()
	{
		if (isGameLoading)
		{
			_bulletsLayout.transform.position = new Vector3(_bulletsLayout.transform.position.x, _bulletsLayout.transform.position.y + 0.225f, _bulletsLayout.transform.position.z);
			displacement_y -= 0.225f;
		}
		if (isGameLoading)
		{
			if (PLAY_LVL)
			{
				isGameLoading = false;
				gameObject.GetComponent<PetsMainContoller>().ActivateDinoColliders();
				PlayerControler.freezeShoot = false;
				canScrollBubles = false;
				downColliders.SetActive(true);
				_allowToScrollDown = false;
				StartCoroutine(EnableDownCollidersDelay());
			}
			else
			{
				PlayerControler.freezeShoot = true;
			}
		}
		else if (_allowToScrollDown)
		{
			if (_bulletsLayout.transform.position.y > 0f)
			{
				_bulletsLayout.transform.position = new Vector3(_bulletsLayout.transform.position.x, _bulletsLayout.transform.position.y - 0.1125f, _bulletsLayout.transform.position.z);
			}
			displacement_y -= 0.1125f;
			if (displacement_y < 0.005f)
			{
				_allowToScrollDown = false;
				_allowToScrollUp = false;
				displacement_y = 0f;
				ScrollBubbles();
				PlayerControler.freezeShoot = false;
				canScrollBubles = false;
			}
		}
		else if (_allowToScrollUp && !_allowToScrollDown)
		{
			_bulletsLayout.transform.position = new Vector3(_bulletsLayout.transform.position.x, _bulletsLayout.transform.position.y + 0.1125f, _bulletsLayout.transform.position.z);
			displacement_y -= 0.1125f;
			if (displacement_y < 0.005f)
			{
				_allowToScrollUp = false;
				_allowToScrollDown = false;
				displacement_y = 0f;
				ScrollBubbles();
				PlayerControler.freezeShoot = false;
				canScrollBubles = false;
			}
		}
	}

	private IEnumerator StopScrollDelayTest()
	{
		yield return new WaitForSeconds(0.5f);
	}

	private IEnumerator EnableDownCollidersDelay()
	{
		yield return new WaitForSeconds(1f);
		PlayerControler.freezeShoot = false;
	}

	public void EnableDownColliders()
	{
		downColliders.SetActive(true);
	}

	public void DisableDownColliders()
	{
		downColliders.SetActive(false);
	}

	private IEnumerator ScrollBubblesDelay()
	{
		yield return new WaitForSeconds(0.1f);
		ScrollBubbles();
	}

	private IEnumerator DropTestDelay()
	{
		yield return new WaitForSeconds(0.05f);
		DropBubbles();
	}

	/// <summary>
	/// Each fall is staggered by up to 0.05 s, and the object may be destroyed in the meantime.
	/// Nests are destroyed instead of falling. The "bubbledroped" tag hides the object from later
	/// searches for "bubble". Clearing the parent keeps layout scrolling from carrying it. The
	/// final layer 2 is Unity's Ignore Raycast layer.
	/// </summary>
	private IEnumerator RandomDropTestDelay(GameObject fallingObject)
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.05f));
		if (fallingObject)
		{
			if (fallingObject.name == "nest" || fallingObject.name == "nest1")
			{
				UnityEngine.Object.Destroy(fallingObject);
				yield break;
			}
			fallingObject.tag = "bubbledroped";
			fallingObject.layer = 10;
			fallingObject.rigidbody.isKinematic = false;
			fallingObject.rigidbody.useGravity = true;
			fallingObject.rigidbody.drag = 0.9f;
			// The random sideways push and the upward push are scaled by Time.fixedDeltaTime.
			fallingObject.rigidbody.AddForce(new Vector3(UnityEngine.Random.Range(-2000, 2000) * Time.fixedDeltaTime, UnityEngine.Random.Range(2500, 3500) * Time.fixedDeltaTime, 0f));
			fallingObject.layer = 2;
			fallingObject.transform.parent = null;
		}
	}
}
