/*
 * Drives the player's launcher in a bubble shooter: it keeps a queue of three bubbles (the one to
 * shoot, the next one and a third slot that is only shown with playerData.stoneOfChoice), aims the
 * launcher from mouse or touch, fires the loaded bubble with a physics force toward targets that
 * MultiRayCast has already computed, and refills the queue after each shot. Each frame Update
 * calls TestShootDevice, which either treats a tap on layer 13 or 15 as a button (buy acid, free
 * bubble, switch slots) or launches the bubble. A launch hands off to the Preapare or UnlockShoot
 * coroutine, which shifts the queue and sets ready again. Shots are gated by ready, the static
 * freezeShoot flag and _isInGame, which the reload, the slot-swap and the spider-steal coroutines
 * set and clear. Slot moves are not animated here: each one fills the GameplazBubbleSwitcher's
 * ball records and then plays the "switchBubble" animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerControler : BaseBehaviour {
	/// <summary>
	/// Taken from this GameObject in Awake; every slot move writes the bubble, target, arc midpoint
	/// and onTheMove flag into its _ActualBall, _NextBall or _FirstBall record.
	/// </summary>
	private GameplazBubbleSwitcher _SwitchController;
	public Animation _switchBubbleAnimation;
	public Transform swipeTarget;
	/// <summary>
	/// Tap target for swapping slots; Preapare enables it only while more than one bubble remains,
	/// so a single last bubble cannot be swapped.
	/// </summary>
	public Collider SwithPlane;

	public Undo _undo;
	public LevelControl _lvlControl;
	public LayerMask _mask;
	public float _bullet_loading_time;
	public GameObject[] standardBalls;
	public GameObject[] specialBalls;

	public GameObject NestDestroyFX;
	/// <summary>
	/// The bubble the next shot launches. It is set to null right after a launch and stays null
	/// until Preapare or UnlockShoot promotes nextBall into it.
	/// </summary>
	public GameObject actualBall;
	public GameObject nextBall;
	/// <summary>
	/// Third queued bubble. It stays in the queue even when hidden; it is drawn only when
	/// playerData.stoneOfChoice &gt; 0 and, after a reload, more than two bubbles remain.
	/// </summary>
	public GameObject firstBall;
	/// <summary>
	/// Holds the third-slot bubble pushed out when a special, acid or free bubble is inserted. It
	/// is parked at (100,100,100) and Preapare puts it back into the third slot instead of creating
	/// a new bubble, as long as the grid still has more than two colours.
	/// </summary>
	public GameObject ballToRestore;
	public Transform firstBallSlot;
	public Transform nextBallSlot;
	public Transform actualBallSlot;
	/// <summary>
	/// Set for the last 0.8 s of Preapare; while it is true, Update forces freezeShoot back on
	/// every frame.
	/// </summary>
	private bool snapBall;
	/// <summary>
	/// Cleared at launch and set again by Preapare or UnlockShoot, so only one shot can be started
	/// per reload.
	/// </summary>
	private bool ready;

	/// <summary>
	/// Purchase-button colliders looked up by name in Awake. Preapare switches them off for the
	/// whole reload and back on at its end.
	/// </summary>
	public Collider[] powerups = new Collider[5];
	/// <summary>
	/// A launch with more than one reflection gives the bubble's SphereCollider extendedRarius; any
	/// other launch gives it normalRarius.
	/// </summary>
	public float extendedRarius = 0.15f;
	public float normalRarius = 0.19f;

	private GameObject _shooter;
	private GameObject _circle_01;
	private GameObject _circle_02;
	public Transform _layout;
	public LineRenderer _testLine;
	public GamePlayUserData playerData;
	public LevelGridLoader _levelGrid;
	public LevelControl _levelControl;
	private bool rotateBubbles;
	private bool testRotate;
	public GirlControler _girlController;

	/// <summary>
	/// NestChild entries whose coroutines SpiderCheckDelay stops before it clears the list.
	/// </summary>
	public List<NestChild> ActualNestDrop = new List<NestChild>();
	private bool isClicked;
	public float _shooterSpeed = 10;
	public GameObject paintButton;
	public GameObject shockButton;
	public GameObject meteorButton;
	public GameObject lavaButton;
	public GameObject acidButton;
	public GamePlayUserData _userData;
	public GameModel _gameModel;
	private GamePlaySoundCintroller _sounControler;
	public GamePlayAcidController acidController;

	/// <summary>
	/// Colour ids drawn from the grid's existing colours at Start and in Preapare; the slot bubbles
	/// themselves are created from separate random draws.
	/// </summary>
	private int actual;
	private int next;
	private int first;
	public Transform emiter;
	public HellpersController _hellpers;
	private bool _isInGame = true;
	/// <summary>
	/// Walked over by DisableHellpers before and after its one-second wait.
	/// </summary>
	public Collider[] LookUpCollider;

	/// <summary>
	/// Steps 1, 2, 0 in Preapare; FreezeBubbles reads it to act on only one reload in three.
	/// </summary>
	private int ShootCounter;


	/// <summary>
	/// Static, so the list is shared by all instances and outlives a scene load; Awake clears it
	/// when each scene starts.
	/// </summary>
	public static List<DropTest> DropTestToResetList = new List<DropTest>();
	public static List<ObstacleInfectChild> VISITED_INF = new List<ObstacleInfectChild>();
	/// <summary>
	/// Static gate checked by both shot routines. The snap, steal and spider coroutines set it; the
	/// end of a reload and the nest-stop routines clear it.
	/// </summary>
	public static bool freezeShoot = false;
	public static bool WAIT_FOR_DROPTEST = false;
	private Camera _currentCamera;
	public Transform _emiter;
	/// <summary>
	/// _stealBubble is true while Update moves a stolen bubble toward the spider; _waitForSteal
	/// asks the next Preapare to start the steal.
	/// </summary>
	private bool _stealBubble;
	private bool _waitForSteal;
	public GameObject _stealBubbleObject;
	public Transform[] _spiderPositions;
	/// <summary>
	/// Index into _spiderPositions, chosen in WaitForSpider from the emitter's yaw.
	/// </summary>
	private int _spiderSlot;
	private int _specialColorCounter;
	private int _specialMeteorCounter;
	private int _specialEnergyCounter;
	private int _specialLavaCounter;
	private int _specialAcidCounter;

	/// <summary>
	/// Tap detection: while waitForTap is set, tapTime counts the seconds since startTime. A
	/// release within 0.18 s counts as a tap; a longer touch is a drag for aiming.
	/// </summary>
	private bool isTap;
	private float tapTime;
	private float startTime;
	private bool waitForTap;
	/// <summary>
	/// Lets only the first EndShootDelay destroy the bubble still in the slot; later rounds only
	/// spawn new end bubbles.
	/// </summary>
	private bool lastBubbleInSlotDestroyed;
	
	/// <summary>
	/// Stack of special-ball indices. Purchases push an index and each launch pops the last one;
	/// UnlockShoot uses the index left on top to create the new third-slot bubble.
	/// </summary>
	private List<int> specialCache = new List<int>();

	/// <summary>
	/// Caches the sound controller and camera and wires up the purchase buttons. Every onTapEnd
	/// goes to getSpecialBubble, which tells the buttons apart by specialBubbleIndex. acidButton is
	/// not subscribed: the acid purchase is recognised by the collider name "BuyAcidBubble" in the
	/// shot routines.
	/// </summary>
	void Awake () {
		_sounControler = GameObject.Find ("-Sounds").GetComponent <GamePlaySoundCintroller>();

		_currentCamera = Camera.mainCamera;

		paintButton.GetComponent<Button>().onTapEnd += getSpecialBubble;
		shockButton.GetComponent<Button>().onTapEnd += getSpecialBubble;
		meteorButton.GetComponent<Button>().onTapEnd += getSpecialBubble;
		lavaButton.GetComponent<Button>().onTapEnd += getSpecialBubble;
		
		_SwitchController = gameObject.GetComponent<GameplazBubbleSwitcher>();

		// The order fixes which index stands for which power-up, and the five lookups fill the
		// five-element array.
		powerups[0] = GameObject.Find("BuyColorBubble").collider;
		powerups[1] = GameObject.Find("BuyEnergyBubble").collider;
		powerups[2] = GameObject.Find("BuyLavaBubble").collider;
		powerups[3] = GameObject.Find("BuyMeteorBubble").collider;
		powerups[4] = GameObject.Find("buyAcidBtn").collider;

		// The list is static, so entries left from an earlier scene are dropped here.
		DropTestToResetList.Clear();
	}

	void Start () {
		_emiter = GameObject.Find("TargetShooter").transform;
		// init special bubbles
		_specialColorCounter = 0;
		_specialMeteorCounter = 0;
		_specialEnergyCounter = 0;
		_specialLavaCounter = 0;
		_specialAcidCounter = 0;

		// buttons init
		initTooltip ();

		_shooter = GameObject.Find("bubbleeee");
		_circle_01 = GameObject.Find("circle_1");
		_circle_02 = GameObject.Find("circle_2");

		/* After levelGenerator i can get the info about generated bubbles so i can generate 
		 * Actual, Next and First shoot balls randonly*/

		ready = true;

		// existingBubblesCounter gives how many entries of existingBubbles are valid; each
		// Random.Range(0, counter) draw picks one of them.
		actual = _levelGrid.existingBubbles [UnityEngine.Random.Range(0, _levelGrid.existingBubblesCounter)];
		next = _levelGrid.existingBubbles [UnityEngine.Random.Range(0, _levelGrid.existingBubblesCounter)];
		first = _levelGrid.existingBubbles [UnityEngine.Random.Range(0, _levelGrid.existingBubblesCounter)];

		// existingBubbles holds colour ids that start at 1, so 1 is subtracted to index balls (an
		// id of 3 uses balls[2]). With no colours recorded, the else branch picks balls[0] to
		// balls[5], because the integer Random.Range excludes its upper bound.
		if (_levelGrid.existingBubblesCounter > 0) {
			actualBall = Instantiate (_levelGrid.balls[_levelGrid.existingBubbles[UnityEngine.Random.Range(0, _levelGrid.existingBubblesCounter)]-1], actualBallSlot.position, new Quaternion (0, 180, 0, 0)) as GameObject;	
			nextBall = Instantiate (_levelGrid.balls[_levelGrid.existingBubbles[UnityEngine.Random.Range(0, _levelGrid.existingBubblesCounter)]-1], nextBallSlot.position, new Quaternion (0, 180, 0, 0)) as GameObject;
			firstBall = Instantiate (_levelGrid.balls[_levelGrid.existingBubbles[UnityEngine.Random.Range(0, _levelGrid.existingBubblesCounter)]-1], firstBallSlot.position, new Quaternion (0, 180, 0, 0)) as GameObject;
		} else {
			actualBall = Instantiate (_levelGrid.balls[UnityEngine.Random.Range(0, 6)], actualBallSlot.position, new Quaternion (0, 180, 0, 0)) as GameObject;	
			nextBall = Instantiate (_levelGrid.balls[UnityEngine.Random.Range(0, 6)], nextBallSlot.position, new Quaternion (0, 180, 0, 0)) as GameObject;
			firstBall = Instantiate (_levelGrid.balls[UnityEngine.Random.Range(0, 6)], firstBallSlot.position, new Quaternion (0, 180, 0, 0)) as GameObject;
		}

		// Passes the loaded bubble's material name to the SetLineColor receiver on this
		// GameObject; SetSniperColor sends it again half a second later.
		gameObject.SendMessage ("SetLineColor", actualBall.renderer.material.name);

		// Slot bubbles wait without colliders; a launch turns the collider of the fired bubble
		// back on.
		actualBall.collider.enabled = false;
		nextBall.collider.enabled = false;
		firstBall.collider.enabled = false;

		// The third slot is drawn only if the player has the stone of choice.
		if(playerData.stoneOfChoice > 0){
			firstBall.renderer.enabled = true;
		} else {
			firstBall.renderer.enabled = false;
		}

		StartCoroutine (SetSniperColor ());
	}

	/// <summary>
	/// Sends the aiming-line colour again 0.5 s after Start, using whatever bubble is loaded by
	/// then.
	/// </summary>
	IEnumerator SetSniperColor () {
		yield return new WaitForSeconds (.5f);
		gameObject.SendMessage ("SetLineColor", actualBall.renderer.material.name);
	}

	/// <summary>
	/// Unity's implicit bool test skips entries that are missing or destroyed.
	/// </summary>
	void DisablePowerUps () {
		foreach (Collider c in powerups) {
			if(c){
				c.enabled = false;
			}
		}
	}

	void EnablePowerUps () {
		foreach (Collider c in powerups) {
			if(c){
				c.enabled = true;
			}
		}
	}

	/// <summary>
	/// Started by its string name so that StopNestCorutine and DisableNestcorutineDelay can stop it
	/// with the same name; Unity's StopCoroutine(string) only stops coroutines started through the
	/// string overload.
	/// </summary>
	public void RunNestCorutine(GameObject _nestObject){
		
		freezeShoot = true;
		StartCoroutine("SpiderCheckDelay", _nestObject);
	}

	/// <summary>
	/// Lifts the shot freeze at once, cancels a pending check and steal, and then
	/// DisableNestcorutineDelay stops the check once more 0.75 s later and clears the freeze again.
	/// </summary>
	public void StopNestCorutine(){
		freezeShoot = false;
		StopCoroutine("SpiderCheckDelay");
		StopCoroutine("WaitForSpider");
		StartCoroutine("DisableNestcorutineDelay");
	}

  public IEnumerator DisableNestcorutineDelay(){
		yield return new WaitForSeconds(0.75f);
		StopCoroutine("SpiderCheckDelay");
		freezeShoot = false;
	}

	/// <summary>
	/// Holds shots for 0.4 s. If the nest still exists and no steal is running, it stops every
	/// NestChild coroutine, empties the list and restarts WaitForSpider by name, so at most one
	/// steal started this way is running.
	/// </summary>
	IEnumerator SpiderCheckDelay (GameObject _nestObject){
		freezeShoot = true;
		yield return new WaitForSeconds(0.4f);
		if(_nestObject && !_stealBubble){
			foreach (NestChild el in ActualNestDrop ) {
				if(el){
					el.StopNEstCorutine();
				}
			}
			ActualNestDrop.Clear();
			StopCoroutine("WaitForSpider");
			StartCoroutine("WaitForSpider");
		} 
	}

	/// <summary>
	/// Only sets a flag; the end of the next Preapare reads it, starts WaitForSpider and clears it.
	/// </summary>
	public void StealBubble(){
		_waitForSteal = true;
	}

	/// <summary>
	/// Waits half a second and then asks the level controller to scroll the grid.
	/// </summary>
	IEnumerator WaitToAllowScroll () {
		yield return new WaitForSeconds(0.5f);
		_levelControl.ScrollBubbles ();
	}

	/// <summary>
	/// Each tooltip is two texts from the game model joined by a newline. acidButton gets no
	/// tooltip here.
	/// </summary>
	void initTooltip () {
		lavaButton.GetComponent<HUDTooltip>().isDisable = false;
		lavaButton.GetComponent<HUDTooltip>().description = _hellpers.GetTextFromGameModel ("booster_lava") +
			"\n"+_hellpers.GetTextFromGameModel ("info_lava");
		meteorButton.GetComponent<HUDTooltip>().isDisable = false;
		meteorButton.GetComponent<HUDTooltip>().description = _hellpers.GetTextFromGameModel ("booster_meteor")
			+"\n"+_hellpers.GetTextFromGameModel ("info_meteor");
		paintButton.GetComponent<HUDTooltip>().isDisable = false;
		paintButton.GetComponent<HUDTooltip>().description =  _hellpers.GetTextFromGameModel ("booster_paint")
			+"\n"+_hellpers.GetTextFromGameModel ("info_paint");
		shockButton.GetComponent<HUDTooltip>().isDisable = false;
		shockButton.GetComponent<HUDTooltip>().description = _hellpers.GetTextFromGameModel ("booster_shock")
			+"\n"+_hellpers.GetTextFromGameModel ("info_shock");
	}

	/// <summary>
	/// _isInGame gates both shot routines and the slot switch.
	/// </summary>
	public void AllowPlayerToPlay(bool _value ) {
		_isInGame = _value;
	}
	

	/// <summary>
	/// With the third slot unlocked and more than two bubbles left, it turns all three slots
	/// around: actual A, next B, third C become actual B, next C, third A. Otherwise it only swaps
	/// actual and next. The switcher then moves each bubble along an arc whose midpoint lies
	/// halfway between slots in x and 0.5 above the target, and StopRotate snaps all slots into
	/// place after 0.2 s.
	/// </summary>
	void RotateBubblesPreapare() {
		if(playerData.stoneOfChoice > 0 && playerData.playerBubbles > 2){
		GameObject toFirst = actualBall;
		actualBall = nextBall;
		nextBall = firstBall;
		firstBall = toFirst;

		// Colliders stay off so the bubbles moving between slots hit nothing.
		nextBall.collider.enabled = false;
		actualBall.collider.enabled = false;
		firstBall.collider.enabled = false;

		_SwitchController._ActualBall.buuble = actualBall;
		_SwitchController._ActualBall.goUp = true;
		_SwitchController._ActualBall.targetPosition = actualBallSlot.position;
		_SwitchController._ActualBall.onTheMove = true;
		_SwitchController._ActualBall.middlePosition = new Vector3( (_SwitchController._ActualBall.targetPosition.x + nextBallSlot.position.x) / 2, _SwitchController._ActualBall.targetPosition.y + 0.5f,  _SwitchController._ActualBall.targetPosition.z);

		_SwitchController._NextBall.buuble = nextBall;
		_SwitchController._NextBall.goUp = true;
		_SwitchController._NextBall.targetPosition = nextBallSlot.position;
		_SwitchController._NextBall.onTheMove = true;
		_SwitchController._NextBall.middlePosition = new Vector3( (firstBallSlot.position.x + nextBallSlot.position.x) / 2, _SwitchController._NextBall.targetPosition.y + 0.5f,  _SwitchController._NextBall.targetPosition.z);

		_SwitchController._FirstBall.buuble = toFirst;
		_SwitchController._FirstBall.goUp = true;
		_SwitchController._FirstBall.targetPosition = firstBallSlot.position;
		_SwitchController._FirstBall.onTheMove = true;
		// The bubble going back to the third slot arcs through the fixed point (7.6, -5.7) instead
		// of a computed midpoint.
		_SwitchController._FirstBall.middlePosition = new Vector3(7.6f, -5.7f,  _SwitchController._FirstBall.targetPosition.z);

		_switchBubbleAnimation.Play("switchBubble");
		rotateBubbles = true;

		StartCoroutine(StopRotate());
		} else {
		// Two-way swap; the third slot is left where it is.
		GameObject toNext = actualBall;
		actualBall = nextBall;
		nextBall = toNext;
		
		nextBall.collider.enabled = false;
		actualBall.collider.enabled = false;

		rotateBubbles = true;

		_SwitchController._ActualBall.buuble = actualBall;
		_SwitchController._ActualBall.goUp = true;
		_SwitchController._ActualBall.targetPosition = actualBallSlot.position;
		_SwitchController._ActualBall.onTheMove = true;
		_SwitchController._ActualBall.middlePosition = new Vector3( (_SwitchController._ActualBall.targetPosition.x + nextBallSlot.position.x) / 2, _SwitchController._ActualBall.targetPosition.y + 0.5f,  _SwitchController._ActualBall.targetPosition.z);
		
		_SwitchController._NextBall.buuble = nextBall;
		_SwitchController._NextBall.goUp = true;
		_SwitchController._NextBall.targetPosition = nextBallSlot.position;
		_SwitchController._NextBall.onTheMove = true;
		_SwitchController._NextBall.middlePosition = new Vector3( (actualBallSlot.position.x + nextBallSlot.position.x) / 2, _SwitchController._NextBall.targetPosition.y + 0.5f,  _SwitchController._NextBall.targetPosition.z);

		_switchBubbleAnimation.Play("switchBubble");

		StartCoroutine(StopRotate());
		}
	}

	/// <summary>
	/// Runs only if the button's SimplePurchasableManager reports enough money. Indices 0, 1, 2 and
	/// 4 are pushed onto specialCache; index 3 (acid) is pushed by the shot routines. Any other
	/// index still creates specialBalls[_index], but nothing is pushed.
	/// </summary>
	void getSpecialBubble (GameObject button) {

		if(button.GetComponent<SimplePurchasableManager>().checkUserMoney()){
			
			int _index = button.GetComponent<SimplePurchasableManager>().specialBubbleIndex;

				switch (_index) {
					case 0:
						specialCache.Add(0);
						break;
					case 1:
					specialCache.Add(1);
						break;
					case 2:
					specialCache.Add(2);
						break;
					case 4:
					specialCache.Add(4);
						break;
				}

			// The current third bubble is parked off screen in ballToRestore. Next moves to the
			// third slot, actual moves to the next slot, and the new special bubble becomes the
			// loaded one.
			firstBall.collider.enabled = false;
			ballToRestore = firstBall;
			ballToRestore.transform.position = new Vector3(100,100,100);
			
			firstBall = nextBall;
			firstBall.transform.position = firstBallSlot.position;
			nextBall = actualBall;
			nextBall.transform.position = nextBallSlot.position;
			
			actualBall = null;
			actualBall = Instantiate (specialBalls[_index], _shooter.transform.position, new Quaternion (0, 180, 0, 0)) as GameObject;				
			gameObject.SendMessage ("SetLineColor", actualBall.renderer.material.name);
			actualBall.collider.enabled = false;
			nextBall.collider.enabled = false;
			
			// The special bubble starts at the next slot and arcs to the shooting slot, with a
			// midpoint 0.3 above it.
			actualBall.transform.position = nextBallSlot.position;
			
			_SwitchController._ActualBall.buuble = actualBall;
			_SwitchController._ActualBall.goUp = true;
			_SwitchController._ActualBall.targetPosition = actualBallSlot.position;
			_SwitchController._ActualBall.onTheMove = true;
			_SwitchController._ActualBall.middlePosition = new Vector3( (actualBallSlot.position.x + nextBallSlot.position.x) / 2, _SwitchController._ActualBall.targetPosition.y + 0.3f,  _SwitchController._ActualBall.targetPosition.z);
			
			// nextBall is placed at the third-slot position so it visibly arcs from there into the
			// next slot.
			nextBall.transform.position = firstBallSlot.position;
			_SwitchController._NextBall.buuble = nextBall;
			_SwitchController._NextBall.goUp = true;
			_SwitchController._NextBall.targetPosition = nextBallSlot.position;
			_SwitchController._NextBall.onTheMove = true;
			_SwitchController._NextBall.middlePosition = new Vector3( (firstBallSlot.position.x + nextBallSlot.position.x) / 2, _SwitchController._NextBall.targetPosition.y + 0.3f,  _SwitchController._NextBall.targetPosition.z);
			

			_switchBubbleAnimation.Play("switchBubble");

			// SetBubble snaps the two front bubbles onto their slots after 0.2 s, in case the
			// switcher leaves them off target.
			StartCoroutine (SetBubble());

			if(playerData.stoneOfChoice > 0 && playerData.playerBubbles > 2){
				firstBall.renderer.enabled = true;
			} else {
				firstBall.renderer.enabled = false;
			}

			// Inserting a bubble adds one to the queue, so the player's bubble count goes up by
			// one to match.
			playerData.AddPlayerBubbles(1);

		}
	}


	/// <summary>
	/// Eases each slot bubble toward its slot by Time.smoothDeltaTime * 18 per call, about 0.3 of
	/// the remaining distance per frame at 60 fps. With the third slot it touches all three bubbles
	/// without null checks; otherwise it checks actual and next.
	/// </summary>
	void RotateBubbles () {
		if(playerData.stoneOfChoice > 0){
			actualBall.transform.position = Vector3.Slerp (actualBall.transform.position, actualBallSlot.position, Time.smoothDeltaTime * 18);
			nextBall.transform.position = Vector3.Slerp (nextBall.transform.position, nextBallSlot.position, Time.smoothDeltaTime * 18);
			firstBall.transform.position = Vector3.Slerp (firstBall.transform.position, firstBallSlot.position, Time.smoothDeltaTime * 18);
		} else {
			if(actualBall){
				actualBall.transform.position = Vector3.Slerp (actualBall.transform.position, actualBallSlot.position, Time.smoothDeltaTime * 18);
			}
			if(nextBall){
				nextBall.transform.position = Vector3.Slerp (nextBall.transform.position, nextBallSlot.position, Time.smoothDeltaTime * 18);		
			}
		}
	}

	/// <summary>
	/// While snapBall is set, shots are refrozen every frame. A stolen bubble is eased toward the
	/// chosen spider at Time.deltaTime * 8 per frame.
	/// </summary>
	void Update () {
		if(snapBall) {
			freezeShoot = true;
		}
		TestShootDevice ();
		
		if(_stealBubble){
			freezeShoot = true;
			_stealBubbleObject.transform.position = Vector3.Slerp(_stealBubbleObject.transform.position,_spiderPositions[_spiderSlot].position, Time.deltaTime * 8);
		}
	}

	void FixedUpdate(){
		if(_isInGame) {
		}
	}

	/// <summary>
	/// Mouse aiming. Hits on layers 13 and 15 are ignored because the shot routines treat those
	/// layers as buttons.
	/// </summary>
	void UpdatePlayerAnimationEditor () {
		Ray ray = _currentCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		
		if(Physics.Raycast(ray, out hit, 50, _mask) && hit.collider.gameObject.layer != 13 && hit.collider.gameObject.layer != 15) {
			Vector3 ballTargetP;
			
			// The aim point is kept at y >= -5: a hit at (2, -7) becomes (2, -5, 0).
			if(hit.point.y < -5f) {
				ballTargetP = new Vector3(hit.point.x, -5f, 0);
			} else {
				ballTargetP = hit.point;
			}
			Quaternion targetRotation;
			if(_stealBubble){
				// LookRotation uses -Vector3.left, which is Vector3.right, as its up vector.
				// During a steal the launcher turns toward the spider instead of the aim point.
				targetRotation = Quaternion.LookRotation (new Vector3(_spiderPositions[_spiderSlot].position.x, _spiderPositions[_spiderSlot].position.y, 0)-_shooter.transform.position,-Vector3.left);			
				freezeShoot = true;
			} else {
				targetRotation = Quaternion.LookRotation (new Vector3(ballTargetP.x,ballTargetP.y,0)-_shooter.transform.position,-Vector3.left);
			}
		
			_shooter.transform.rotation = Quaternion.Slerp(_shooter.transform.rotation, 
							targetRotation, Time.deltaTime * _shooterSpeed);
			
			// Both aim circles always follow the mouse point, even during a steal.
			targetRotation = Quaternion.LookRotation (new Vector3(ballTargetP.x,ballTargetP.y,0)-_circle_01.transform.position,-Vector3.left);
			_circle_01.transform.rotation = Quaternion.Slerp(_circle_01.transform.rotation, 
								targetRotation, Time.deltaTime * _shooterSpeed);
			
			targetRotation = Quaternion.LookRotation (new Vector3(ballTargetP.x,ballTargetP.y,0)-_circle_02.transform.position,-Vector3.left);
			_circle_02.transform.rotation = Quaternion.Slerp(_circle_02.transform.rotation, 
								targetRotation, Time.deltaTime * _shooterSpeed);
		}
	}

	/// <summary>
	/// Touch aiming. Only a single finger in the Moved phase counts; the drag moves swipeTarget
	/// sideways, and the launcher turns toward it.
	/// </summary>
	void UpdatePlayerAnimationDevice () {
		
		if (Input.touchCount == 1) {
			// Handle finger movements based on touch phase.
			switch (Input.GetTouch(0).phase) {
			case TouchPhase.Moved:
				Vector2 dp = Input.touches[0].deltaPosition;
				Ray ray = _currentCamera.ScreenPointToRay(Input.touches[0].position);
				RaycastHit hit;
				
				if(Physics.Raycast(ray, out hit, 50, _mask) && hit.collider.gameObject.layer != 13 && hit.collider.gameObject.layer != 15) {
					Vector3 ballTargetP;
					if(hit.point.y < -5f) {
						ballTargetP = new Vector3(hit.point.x, -5f, 0);
					} else {
						ballTargetP = hit.point;
					}
					Vector2 deltaP = Input.touches[0].deltaPosition;
					// swipeTarget only moves while strictly between x = -20 and x = 25.
					if(swipeTarget.position.x > -20) {
						if(swipeTarget.position.x < 25) {
							// A mostly horizontal drag moves the target by 0.05 + |dx|/16 in the
							// drag's direction; a drag with dx = -32 moves it 2.05 to the left.
							if(Mathf.Abs(deltaP.x) > Mathf.Abs(deltaP.y)) {
								if(deltaP.x < 0) {
									swipeTarget.position -= new Vector3(0.05f + Mathf.Abs(deltaP.x/16), 0, 0);
								} else if (deltaP.x > 0) {
									swipeTarget.position += new Vector3(0.05f + Mathf.Abs(deltaP.x/16), 0, 0);
								}
							} 
							
							else { 
								// A mostly vertical drag turns the target around x = 5: left of 5,
								// dragging down moves it left; right of 5, dragging down moves it
								// right. The step still uses the horizontal delta, 0.05 + |dx|/12.
								if(swipeTarget.position.x < 5) {
									if(deltaP.y < 0) {
										swipeTarget.position -= new Vector3(0.05f + Mathf.Abs(deltaP.x/12), 0, 0);
									} else if (deltaP.y > 0) {
										swipeTarget.position += new Vector3(0.05f + Mathf.Abs(deltaP.x/12), 0, 0);
									}
								}
								if(swipeTarget.position.x > 5) {
									if(deltaP.y < 0) {
										swipeTarget.position += new Vector3(0.05f + Mathf.Abs(deltaP.x/12), 0, 0);
									} else if (deltaP.y > 0) {
										swipeTarget.position -= new Vector3(0.05f + Mathf.Abs(deltaP.x/12), 0, 0);
									}
								}
							}
							
							// Clamps just inside the range so the next drag still passes the range
							// test. Assigning a Vector2 to position sets z to 0.
							if(swipeTarget.position.x < -20) {
								swipeTarget.position = new Vector2(-19.99f, swipeTarget.position.y);
							} else if(swipeTarget.position.x > 25) {
								swipeTarget.position = new Vector2(24.99f, swipeTarget.position.y);
							}
						}
					}
					Quaternion targetRotation;
					if(_stealBubble){
						targetRotation = Quaternion.LookRotation (new Vector3(_spiderPositions[_spiderSlot].position.x, _spiderPositions[_spiderSlot].position.y, 0)-_shooter.transform.position,-Vector3.left);			
						freezeShoot = true;
					} else {
						// The launcher follows swipeTarget, while the two circles below follow the
						// raw touch hit point.
						targetRotation = Quaternion.LookRotation (new Vector3(swipeTarget.position.x,swipeTarget.position.y,0)-_shooter.transform.position,-Vector3.left);
					}
					_shooter.transform.rotation = Quaternion.Slerp(_shooter.transform.rotation, 
								targetRotation, Time.deltaTime * _shooterSpeed);
					
					targetRotation = Quaternion.LookRotation (new Vector3(ballTargetP.x,ballTargetP.y,0)-_circle_01.transform.position,-Vector3.left);
					_circle_01.transform.rotation = Quaternion.Slerp(_circle_01.transform.rotation, 
										targetRotation, Time.deltaTime * _shooterSpeed);
					
					targetRotation = Quaternion.LookRotation (new Vector3(ballTargetP.x,ballTargetP.y,0)-_circle_02.transform.position,-Vector3.left);
					_circle_02.transform.rotation = Quaternion.Slerp(_circle_02.transform.rotation, 
									targetRotation, Time.deltaTime * _shooterSpeed);
				}
				break;
			}
		}
		
	}

	/// <summary>
	/// A left click starts a shot only if the spider is not frozen, a bubble is loaded and ready,
	/// shots are not frozen, bubbles remain, play is on and the level is not finished. isClicked
	/// blocks repeats until the button is released.
	/// </summary>
	void TestShootEditor () {
		if(!SpiderAnimControl.FREEZE && Input.GetMouseButtonDown(0) && ready && !freezeShoot && playerData.GetPlayerBubbles() > 0 && _isInGame && !GamePlayUserData.isLevelCompeed && !isClicked) {
			Ray ray = _currentCamera.ScreenPointToRay(Input.mousePosition);
			isClicked = true;
			RaycastHit hit;

			
			// A click on layer 13 or 15 within 20 units is a button press; the button is
			// recognised by the name of the GameObject that was hit.
			if(Physics.Raycast(ray, out hit, 20, _mask)) {
				if(hit.collider.gameObject.layer == 13 || hit.collider.gameObject.layer == 15) {
					if(!GamePlayUserData.isLevelCompeed){
						// Acid purchase: pushes index 3, parks the third bubble, closes the acid
						// panel, resets its drop count, adds one bubble and shifts the queue so a
						// new acid bubble becomes the loaded one. ClickOnAcid closes the panel
						// again 0.1 s later.
						if(hit.collider.gameObject.name == "BuyAcidBubble") {
			
								specialCache.Add(3);
					

							actualBall.collider.enabled = false;
							
							ballToRestore = firstBall;
							ballToRestore.transform.position = new Vector3(100,100,100);
							firstBall = null;
							
							acidController.CloseAcidFun();
							acidController.currentDropCount = 0;
							playerData.AddPlayerBubbles(1);

							firstBall = nextBall;
							firstBall.transform.position = firstBallSlot.position;
						
							nextBall = actualBall;
							nextBall.transform.position = nextBallSlot.position;
							
							actualBall = null;
							
							// The -0.01 z offset puts the new bubble just in front of the
							// launcher.
							actualBall = Instantiate (specialBalls[3], _shooter.transform.position + new Vector3(0,0,-0.01f), new Quaternion (0, 180, 0, 0)) as GameObject;				
							StartCoroutine(ClickOnAcid());

							gameObject.SendMessage ("SetLineColor", actualBall.renderer.material.name);
							actualBall.collider.enabled = false;
							nextBall.collider.enabled = false;
						
							actualBall.transform.position = nextBallSlot.position;
							
		
							_SwitchController._ActualBall.buuble = actualBall;
							_SwitchController._ActualBall.goUp = true;
							_SwitchController._ActualBall.targetPosition = actualBallSlot.position;
							_SwitchController._ActualBall.onTheMove = true;
							_SwitchController._ActualBall.middlePosition = new Vector3( (actualBallSlot.position.x + nextBallSlot.position.x) / 2, _SwitchController._ActualBall.targetPosition.y + 0.3f,  _SwitchController._ActualBall.targetPosition.z);
						
							nextBall.transform.position = firstBallSlot.position;
							_SwitchController._NextBall.buuble = nextBall;
							_SwitchController._NextBall.goUp = true;
							_SwitchController._NextBall.targetPosition = nextBallSlot.position;
							_SwitchController._NextBall.onTheMove = true;
							_SwitchController._NextBall.middlePosition = new Vector3( (firstBallSlot.position.x + nextBallSlot.position.x) / 2, _SwitchController._NextBall.targetPosition.y + 0.3f,  _SwitchController._NextBall.targetPosition.z);
							
		
							_switchBubbleAnimation.Play("switchBubble");
							StartCoroutine (SetBubble());
						
						} else if (hit.collider.gameObject.name == "GetFreeBubble") {
							// Free bubble with only one bubble left: there is no third slot to
							// shift, so the loaded bubble simply moves to the next slot.
							if(_userData.playerBubbles ==1) {
								
								actualBall.collider.enabled = false;
								nextBall = actualBall;
								nextBall.transform.position = nextBallSlot.position;
								
								playerData.AddPlayerBubbles(1);
								
								actualBall = null;
								
								actualBall = Instantiate (_levelGrid.balls[0], _shooter.transform.position + new Vector3(0,0,-0.01f), new Quaternion (0, 180, 0, 0)) as GameObject;					
								actualBall.collider.enabled = false;
								// The extra bubble takes the material of the girl's bubble;
								// ClickOnExtraBubble notifies the girl controller 0.1 s later.
								actualBall.renderer.sharedMaterial = _girlController._bubble.renderer.material;
								StartCoroutine(ClickOnExtraBubble());
								gameObject.SendMessage ("SetLineColor", actualBall.renderer.material.name);
							} else {
								actualBall.collider.enabled = false;
								
								ballToRestore = firstBall;
								ballToRestore.transform.position = new Vector3(100,100,100);
								firstBall = null;
								
								firstBall = nextBall;
								firstBall.transform.position = firstBallSlot.position;
								
								nextBall = null;
								nextBall = actualBall;
								nextBall.transform.position = nextBallSlot.position;
								
								actualBall = null;
								
								playerData.AddPlayerBubbles(1);
								
								actualBall = Instantiate (_levelGrid.balls[0], _shooter.transform.position + new Vector3(0,0,-0.01f), new Quaternion (0, 180, 0, 0)) as GameObject;					
								actualBall.renderer.sharedMaterial = _girlController._bubble.renderer.material;
								StartCoroutine(ClickOnExtraBubble());
								actualBall.collider.enabled = false;
								gameObject.SendMessage ("SetLineColor", actualBall.renderer.material.name);
							}
							if(playerData.stoneOfChoice > 0 && playerData.playerBubbles > 2){
								firstBall.renderer.enabled = true;
							} else {
								firstBall.renderer.enabled = false;
							}
						} else if( hit.collider.gameObject.name == "SwitchBubblePlane" && _isInGame && actualBall.name.Substring(0,3) != "Aci") {
							RotateBubblesPreapare();
						}
						// A button click uses up the click, so no shot follows.
						return;
					}

				}
			}
		
		// Rotating obstacles turn their neighbours on every shot, or, with the rotate stone, only
		// when _primaryShootCounter is 2 or 4.
		if(GamePlayUserData.stoneOfRotate > 0 ) {
				if(_levelControl._primaryShootCounter == 2 || _levelControl._primaryShootCounter == 4) {
					for(int i = 0; i < _levelGrid.ObstacleRoratrCounter; i++){
						if(_levelGrid.ObstaclesRotate[i] != null){
							_levelGrid.ObstaclesRotate[i].RotateNeightbors();
						}
					}
				}
			} else {
				for(int i = 0; i < _levelGrid.ObstacleRoratrCounter; i++){
					if(_levelGrid.ObstaclesRotate[i] != null){
						_levelGrid.ObstaclesRotate[i].RotateNeightbors();
					}
				}
			}
		
		// Per-shot state is reset before the launch.
		_lvlControl.ResetFlags();
		
		LevelControl.RestartCounter();
		
		ready = false;

		if(actualBall){
			actualBall.collider.enabled = true;
		}

		// If no bubble is loaded, next is promoted, third moves up, and a new third bubble is made
		// from balls[0] with a random standard material; BUBLE_TYPE is set to the same index (0 to
		// 5) so the colour and type agree.
		if(actualBall == null) {

			actualBall = nextBall;
			actualBall.transform.position = actualBallSlot.position;
			actualBall.collider.enabled = true;
			nextBall = firstBall;
			nextBall.transform.position = nextBallSlot.position;
			firstBall = Instantiate (_levelGrid.balls[0], firstBallSlot.position, new Quaternion (0, 180, 0, 0)) as GameObject;					
			int ran = UnityEngine.Random.Range(0,6);
			firstBall.renderer.sharedMaterial = _levelGrid.STANDARD_BUBBLE_MATERIALS[ran];
			firstBall.gameObject.GetComponent<DropTest>().BUBLE_TYPE = ran;
		}
			
			// The bubble leaves from the launcher's position; the aim comes from the MultiRayCast
			// statics, not from the click position.
			actualBall.transform.position = _shooter.transform.position;
					
			// If MultiRayCast has a bubble target, CheckShortestDistance picks a free cell next to
			// it, and the force is applied along emiter.forward. 20000 * fixedDeltaTime is 400 at
			// a 0.02 s fixed step.
			if(MultiRayCast.BUBBLETARGET != Vector3.zero){
					
					Vector3 newTarget = CheckShortestDistance(MultiRayCast.BUBBLETARGET, MultiRayCast.BUBBLETARGET_OBJECT);
					
					Vector3 directionToTarget = new Vector3(newTarget.x, newTarget.y, actualBall.transform.position.z) - actualBall.transform.position;
					float distance = directionToTarget.magnitude;
					Vector3 unitDirection = directionToTarget / distance;
					
					actualBall.transform.position = new Vector3(actualBall.transform.position.x, actualBall.transform.position.y, 0);
					actualBall.rigidbody.AddForce(emiter.forward * 20000 * Time.fixedDeltaTime);
					
					
				} else {
					
					// Otherwise the AttractionControl on the bubble gets the wall point, wall
					// direction, bubble point and direct-way data that MultiRayCast computed.
					AttractionControl _attraction = actualBall.GetComponent<AttractionControl>();
					
					// for wall side raycast
					_attraction._wallPoint = MultiRayCast.WALL_POINT;
					_attraction._wallDirection = MultiRayCast.WALL_POINT_DIRECTION;
					
					_attraction._wall_targetpoint = MultiRayCast.WALL_POINT;
					
					_attraction.bubblePoint = MultiRayCast.Bubble_POINT;
					
					
					// fro direct way
					_attraction.DirectWay = MultiRayCast.isDirectWay;
					_attraction.SingleTargetPoint = MultiRayCast.SingleTargetPoint;
					
					Vector3 directionToTarget = MultiRayCast.SingleTargetPoint - actualBall.transform.position;
					float distance = directionToTarget.magnitude;
					Vector3 unitDirection = directionToTarget / distance;
					
					// Direct way: the bubble is pushed along the unit vector to SingleTargetPoint.
					// From (0,-5,0) to (3,-1,0) the distance is 5 and the direction is (0.6, 0.8,
					// 0). With more than one reflection its collider is switched off.
					if(MultiRayCast.isDirectWay){
						actualBall.transform.position = new Vector3(actualBall.transform.position.x, actualBall.transform.position.y, 0);
						
						if(MultiRayCast.nReflections > 1){
							_attraction.SingleTargetPoint = MultiRayCast.SingleTargetPoint;
							actualBall.collider.enabled = false;
							actualBall.GetComponent<SphereCollider>().radius = extendedRarius;
						} else {
							actualBall.GetComponent<SphereCollider>().radius = normalRarius;
						}
						
						actualBall.rigidbody.AddForce(unitDirection * 20000 * Time.fixedDeltaTime);
						
					} else {
						actualBall.transform.position = new Vector3(actualBall.transform.position.x, actualBall.transform.position.y, 0);
					
						if(MultiRayCast.nReflections > 1){
							actualBall.GetComponent<SphereCollider>().radius = extendedRarius;
							_attraction.SingleTargetPoint = MultiRayCast.WALL_POINT;
							actualBall.collider.enabled = false;
						} else {
							actualBall.GetComponent<SphereCollider>().radius = normalRarius;
						}
						
						actualBall.rigidbody.AddForce(_shooter.transform.forward * 20000 * Time.fixedDeltaTime);
					}
				
					// Undo is turned off only on this path, not when a bubble target was found.
					LevelControl.canUndo = false;
					_undo.DisableUndoButton();
				}

			DisableHellpersCollider();

			playerData.DecreasePlayerBubbles();

			// Layer 12 marks the bubble as fired; clearing actualBall leaves the shooting slot
			// empty until the reload promotes the next bubble.
			actualBall.layer = 12;
			actualBall = null;

			// Pops one special index, then chooses the reload. More than two left starts
			// UnlockShoot; two or fewer start Preapare. Example: [0,1,2,4] becomes [0,1,2], so
			// UnlockShoot puts specialBalls[2] into the third slot.
			if(specialCache.Count  > 0){
				specialCache.RemoveAt(specialCache.Count -1);
			}

			if(specialCache.Count == 2){ 
				StartCoroutine(Preapare());
			} else if (specialCache.Count > 2 ){
				StartCoroutine(UnlockShoot());
			} else {
			   StartCoroutine(Preapare());
			}
		
			_sounControler.PlayShootSound();
			// Cancels the DisableHellpers run that DisableHellpersCollider just started; stopping
			// by name works because it was started by name.
			StopCoroutine("DisableHellpers");

		}

		if ( Input.GetMouseButtonUp(0)){
			isClicked = false;
		}

	}

	/// <summary>
	/// Sets the third slot's visibility, then after 0.2 s snaps the two front bubbles exactly onto
	/// their slots.
	/// </summary>
	IEnumerator SetBubble () {
		if(playerData.stoneOfChoice > 0 && playerData.playerBubbles > 2){
			firstBall.renderer.enabled = true;
		} else {
			firstBall.renderer.enabled = false;
		}
		yield return new WaitForSeconds(0.2f);


		actualBall.transform.position = actualBallSlot.position;
		nextBall.transform.position = nextBallSlot.position;
	}

	/// <summary>
	/// Every bomb still present counts down once per call.
	/// </summary>
	public void CheckBombObstacles () {
		foreach(ObstacleBomb bomb in _levelGrid.ObstaclesBomb){
			if(bomb){
				bomb.DecreaseCounter();
			}
			
		}
	}

	/// <summary>
	/// Reload used while specials are stacked: after 0.9 s it shifts the queue by setting positions
	/// directly, without the switcher, and creates the third bubble from the special index on top
	/// of specialCache.
	/// </summary>
	IEnumerator UnlockShoot(){
		yield return new WaitForSeconds(0.9f);

		actualBall = nextBall;
		actualBall.transform.position = actualBallSlot.position;
		nextBall = firstBall;
		nextBall.transform.position = nextBallSlot.position;

		firstBall = Instantiate(specialBalls[specialCache[specialCache.Count -1]]	, firstBallSlot.position + new Vector3(0,0,-0.01f), new Quaternion (0, 180, 0, 0)) as GameObject;					
		firstBall.collider.enabled = false;

		if(playerData.stoneOfChoice > 0 && playerData.playerBubbles > 2){
			nextBall.renderer.enabled = true;
			firstBall.renderer.enabled = true;
		} else {
			nextBall.renderer.enabled = true;
			firstBall.renderer.enabled = false;
		}
		
		ready = true;
		freezeShoot = false;
	}

	/// <summary>
	/// Without the fungus stone, every call starts infection on all infect obstacles, each with
	/// tryCounter 12; with the stone, only calls made when _primaryShootCounter is 2 or 4 do. Cures
	/// are enabled in either case.
	/// </summary>
	public void StartInfection() {
		if( GamePlayUserData.stoneOfFungus == 0 ) {
			for(int i = 0; i < _levelGrid.ObstacleInfectCounter; i++){
				if(_levelGrid.ObstaclesInfect[i] != null){
					_levelGrid.ObstaclesInfect[i].tryCounter = 12;
					_levelGrid.ObstaclesInfect[i].StartInfection();
				}
			}
			_hellpers.EnableCure();
		} else if(_levelControl._primaryShootCounter == 2 || _levelControl._primaryShootCounter == 4) {
			for(int i = 0; i < _levelGrid.ObstacleInfectCounter; i++){
				if(_levelGrid.ObstaclesInfect[i] != null){
					_levelGrid.ObstaclesInfect[i].tryCounter = 12;
					_levelGrid.ObstaclesInfect[i].StartInfection();
				}
			}
			_hellpers.EnableCure();
		}


	}

	/// <summary>
	/// Returns the free cell next to a grid bubble that lies closest to the hit point. The six
	/// offsets (±0.5, 0) and (±0.25, ±0.45) are the cell's neighbours in the hex layout. Example:
	/// with mainObject (0,0,0) and hitPoint (0.3,-0.4), the free cell (0.25,-0.45) is about 0.07
	/// away and wins. If all six cells are taken, or none is closer than 100, it returns
	/// Vector3.zero.
	/// </summary>
	private Vector3 CheckShortestDistance (Vector3 hitPoint, Vector3 mainObject) {
		Vector3 actualTargetPoint = Vector3.zero;

		float smallesDistance = 100;
		
		Vector3[] allEndPoints = new Vector3[6];
		allEndPoints[0] = new Vector3(mainObject.x + 0.5f, mainObject.y, mainObject.z);
		allEndPoints[1] = new Vector3(mainObject.x - 0.5f, mainObject.y, mainObject.z);
		allEndPoints[2] = new Vector3(mainObject.x + 0.25f, mainObject.y + 0.45f, mainObject.z);
		allEndPoints[3] = new Vector3(mainObject.x + 0.25f, mainObject.y - 0.45f, mainObject.z);
		allEndPoints[4] = new Vector3(mainObject.x - 0.25f, mainObject.y + 0.45f, mainObject.z);
		allEndPoints[5] = new Vector3(mainObject.x - 0.25f, mainObject.y - 0.45f, mainObject.z);
		foreach (Vector3 v in allEndPoints) {
			// A cell counts as taken if any collider overlaps a sphere of radius 0.01 at its
			// centre.
			if(!Physics.CheckSphere(v, 0.01f)){
				if(Vector3.Distance(hitPoint, v) < smallesDistance) {
					smallesDistance = Vector3.Distance(hitPoint, v);
					actualTargetPoint = v;
				}
			}
		}
		
		return actualTargetPoint;
	}

	/// <summary>
	/// Returns true unconditionally.
	/// </summary>
	bool checkUserMonay () {
		return true;
	}

	/// <summary>
	/// Started by name so the shot routines can stop it with StopCoroutine("DisableHellpers").
	/// </summary>
	public void DisableHellpersCollider() {
		StartCoroutine ("DisableHellpers");
	}

	/// <summary>
	/// Walks LookUpCollider, waits one second and walks it again.
	/// </summary>
	IEnumerator DisableHellpers() {
		foreach(Collider el in LookUpCollider) {
			if( el) {
			}
		}	
		yield return new WaitForSeconds(1);
		foreach(Collider el in LookUpCollider) {
			if( el) {
			}
		}
	}

	/// <summary>
	/// Touch shooting. The finger's down time is measured each frame: touching down at 10.00 s and
	/// releasing at 10.12 s gives 0.12 s, which is a tap and can fire; 0.25 s is treated as an
	/// aiming drag. tapTime must be non-zero, so the touch must have lasted past the frame it began
	/// on.
	/// </summary>
	private void TestShootDevice() {
		if(waitForTap){
			tapTime = Time.time - startTime;
		}
		if(!SpiderAnimControl.FREEZE && Input.touchCount > 0 && ready && !freezeShoot && playerData.GetPlayerBubbles() > 0 && _isInGame && !GamePlayUserData.isLevelCompeed) {
			if(Input.touches[0].phase == TouchPhase.Began){
				startTime = Time.time;
				waitForTap = true;
			}
			if(Input.touches[0].phase == TouchPhase.Ended){
				waitForTap = false;
				if(tapTime != 0 && tapTime < 0.18f ){
					isTap = true;
				} else {
					isTap = false;
				}
			}
		// Fires only on the release frame of a tap and while ready.
		if(isTap && Input.touches[0].phase == TouchPhase.Ended && ready) {
			isTap = false;
			tapTime = 0;
			startTime = 0;
			Ray ray = _currentCamera.ScreenPointToRay(Input.touches[0].position);
			RaycastHit hit;
			
			// Unlike the mouse path, a shot here needs the tap ray to hit something on _mask
			// within 20 units; the shot's direction still comes from MultiRayCast.
			if(Physics.Raycast(ray, out hit, 20, _mask)) {
				if((hit.collider.gameObject.layer == 13 || hit.collider.gameObject.layer == 15) && !GamePlayUserData.isLevelCompeed) {
					// Same acid purchase as in the mouse path, except the bubble is added before
					// the queue shifts.
					if(hit.collider.gameObject.name == "BuyAcidBubble") {
			
								specialCache.Add(3);
						
							acidController.CloseAcidFun();
							acidController.currentDropCount = 0;
							playerData.AddPlayerBubbles(1);
						ballToRestore = firstBall;
						ballToRestore.transform.position = new Vector3(100,100,100);
						firstBall = null;
				
							firstBall = nextBall;
							firstBall.transform.position = firstBallSlot.position;
				
							nextBall = actualBall;
							nextBall.transform.position = nextBallSlot.position;
				
							actualBall = null;
				
							actualBall = Instantiate (specialBalls[3], _shooter.transform.position + new Vector3(0,0,-0.01f), new Quaternion (0, 180, 0, 0)) as GameObject;				
							gameObject.SendMessage ("SetLineColor", actualBall.renderer.material.name);
							actualBall.collider.enabled = false;
							nextBall.collider.enabled = false;
				
							actualBall.transform.position = nextBallSlot.position;
				
							_SwitchController._ActualBall.buuble = actualBall;
							_SwitchController._ActualBall.goUp = true;
							_SwitchController._ActualBall.targetPosition = actualBallSlot.position;
							_SwitchController._ActualBall.onTheMove = true;
							_SwitchController._ActualBall.middlePosition = new Vector3( (actualBallSlot.position.x + nextBallSlot.position.x) / 2, _SwitchController._ActualBall.targetPosition.y + 0.3f,  _SwitchController._ActualBall.targetPosition.z);
				
							nextBall.transform.position = firstBallSlot.position;
							_SwitchController._NextBall.buuble = nextBall;
							_SwitchController._NextBall.goUp = true;
							_SwitchController._NextBall.targetPosition = nextBallSlot.position;
							_SwitchController._NextBall.onTheMove = true;
							_SwitchController._NextBall.middlePosition = new Vector3( (firstBallSlot.position.x + nextBallSlot.position.x) / 2, _SwitchController._NextBall.targetPosition.y + 0.3f,  _SwitchController._NextBall.targetPosition.z);
				
							_switchBubbleAnimation.Play("switchBubble");
							StartCoroutine (SetBubble());
							StartCoroutine(ClickOnAcid());
							actualBall.collider.enabled = false;
							
						} else if (hit.collider.gameObject.name == "GetFreeBubble") {
							// Free-bubble handling is the same as in the mouse path: a plain shift
							// when one bubble is left, otherwise a three-way shift that parks the
							// old third bubble.
							if(_userData.playerBubbles ==1) {
								
								actualBall.collider.enabled = false;
								nextBall = actualBall;
								nextBall.transform.position = nextBallSlot.position;
								
								playerData.AddPlayerBubbles(1);
								
								actualBall = null;
								
								actualBall = Instantiate (_levelGrid.balls[0], _shooter.transform.position + new Vector3(0,0,-0.01f), new Quaternion (0, 180, 0, 0)) as GameObject;					
								actualBall.collider.enabled = false;
								actualBall.renderer.sharedMaterial = _girlController._bubble.renderer.material;
								StartCoroutine(ClickOnExtraBubble());
								gameObject.SendMessage ("SetLineColor", actualBall.renderer.material.name);
							} else {
								actualBall.collider.enabled = false;
								
								ballToRestore = firstBall;
								ballToRestore.transform.position = new Vector3(100,100,100);
								firstBall = null;
								
								firstBall = nextBall;
								firstBall.transform.position = firstBallSlot.position;
								
								nextBall = null;
								nextBall = actualBall;
								nextBall.transform.position = nextBallSlot.position;
								
								actualBall = null;
								
								playerData.AddPlayerBubbles(1);
								
								actualBall = Instantiate (_levelGrid.balls[0], _shooter.transform.position + new Vector3(0,0,-0.01f), new Quaternion (0, 180, 0, 0)) as GameObject;					
								actualBall.renderer.sharedMaterial = _girlController._bubble.renderer.material;
								actualBall.collider.enabled = false;
								StartCoroutine(ClickOnExtraBubble());
								gameObject.SendMessage ("SetLineColor", actualBall.renderer.material.name);
							}
							if(playerData.stoneOfChoice > 0 && playerData.playerBubbles > 2){
								firstBall.renderer.enabled = true;
							} else {
								firstBall.renderer.enabled = false;
							}
						} else if( hit.collider.gameObject.name == "SwitchBubblePlane" && _isInGame && actualBall.name.Substring(0,3) != "Aci") {
							RotateBubblesPreapare();
						}
						return;
					}
				// From here the launch matches the mouse path, with the differences noted below.
				if(Input.touchCount > 0){
						if(GamePlayUserData.stoneOfRotate > 0 ) {
							if(_levelControl._primaryShootCounter == 2 || _levelControl._primaryShootCounter == 4) {
								for(int i = 0; i < _levelGrid.ObstacleRoratrCounter; i++){
									if(_levelGrid.ObstaclesRotate[i] != null){
										_levelGrid.ObstaclesRotate[i].RotateNeightbors();
									}
								}
							}
						} else {
							for(int i = 0; i < _levelGrid.ObstacleRoratrCounter; i++){
								if(_levelGrid.ObstaclesRotate[i] != null){
									_levelGrid.ObstaclesRotate[i].RotateNeightbors();
								}
							}
						}
						
						_lvlControl.ResetFlags();
						
						LevelControl.RestartCounter();
						
						ready = false;
						
						if(actualBall){
							actualBall.collider.enabled = true;
						}
						
						if(actualBall == null) {
							
							actualBall = nextBall;
							actualBall.transform.position = actualBallSlot.position;
							actualBall.collider.enabled = true;
							nextBall = firstBall;
							nextBall.transform.position = nextBallSlot.position;
							firstBall = Instantiate (_levelGrid.balls[0], firstBallSlot.position, new Quaternion (0, 180, 0, 0)) as GameObject;					
							int ran = UnityEngine.Random.Range(0,6);
							firstBall.renderer.sharedMaterial = _levelGrid.STANDARD_BUBBLE_MATERIALS[ran];
							firstBall.gameObject.GetComponent<DropTest>().BUBLE_TYPE = ran;
						}
						
						actualBall.transform.position = _shooter.transform.position;
						
						if(MultiRayCast.BUBBLETARGET != Vector3.zero){
							
							Vector3 newTarget = CheckShortestDistance(MultiRayCast.BUBBLETARGET, MultiRayCast.BUBBLETARGET_OBJECT);
							
							Vector3 directionToTarget = new Vector3(newTarget.x, newTarget.y, actualBall.transform.position.z) - actualBall.transform.position;
							float distance = directionToTarget.magnitude;
							Vector3 unitDirection = directionToTarget / distance;
							
							// On this path the collider radius is also chosen by reflection count
							// when a bubble target exists.
							if(MultiRayCast.nReflections > 1){
								actualBall.GetComponent<SphereCollider>().radius = extendedRarius;
							} else {
								actualBall.GetComponent<SphereCollider>().radius = normalRarius;
							}
							
							actualBall.transform.position = new Vector3(actualBall.transform.position.x, actualBall.transform.position.y, 0);
							actualBall.rigidbody.AddForce(emiter.forward * 20000 * Time.fixedDeltaTime);
							
							
						} else {
							
							// Only the wall point and direction are given to AttractionControl
							// here; SingleTargetPoint is set only for launches with more than one
							// reflection.
							AttractionControl _attraction = actualBall.GetComponent<AttractionControl>();
							
							// for wall side raycast
							_attraction._wallPoint = MultiRayCast.WALL_POINT;
							_attraction._wallDirection = MultiRayCast.WALL_POINT_DIRECTION;
							
							Vector3 directionToTarget = MultiRayCast.SingleTargetPoint - actualBall.transform.position;
							float distance = directionToTarget.magnitude;
							Vector3 unitDirection = directionToTarget / distance;
							
							if(MultiRayCast.isDirectWay){
								actualBall.transform.position = new Vector3(actualBall.transform.position.x, actualBall.transform.position.y, 0);
								
								if(MultiRayCast.nReflections > 1){
									_attraction.SingleTargetPoint = MultiRayCast.SingleTargetPoint;
									actualBall.collider.enabled = false;
									actualBall.GetComponent<SphereCollider>().radius = extendedRarius;
								} else {
									actualBall.GetComponent<SphereCollider>().radius = normalRarius;
								}
								
								actualBall.rigidbody.AddForce(unitDirection * 20000 * Time.fixedDeltaTime);
								
							} else {
								actualBall.transform.position = new Vector3(actualBall.transform.position.x, actualBall.transform.position.y, 0);
								
								if(MultiRayCast.nReflections > 1){
									actualBall.GetComponent<SphereCollider>().radius = extendedRarius;
									_attraction.SingleTargetPoint = MultiRayCast.WALL_POINT;
									actualBall.collider.enabled = false;
								} else {
									actualBall.GetComponent<SphereCollider>().radius = normalRarius;
								}
								
								actualBall.rigidbody.AddForce(_shooter.transform.forward * 20000 * Time.fixedDeltaTime);
							}
							
							LevelControl.canUndo = false;
							_undo.DisableUndoButton();
						}
						
						DisableHellpersCollider();
						
						playerData.DecreasePlayerBubbles();
						
						actualBall.layer = 12;
						actualBall = null;
						
						// Same stack pop and choice of reload as in the mouse path.
						if(specialCache.Count  > 0){
							specialCache.RemoveAt(specialCache.Count -1);
						}
						
						if(specialCache.Count == 2){ 
							StartCoroutine(Preapare());
						} else if (specialCache.Count > 2 ){
							StartCoroutine(UnlockShoot());
						} else {
							StartCoroutine(Preapare());
						}
						
						_sounControler.PlayShootSound();
						StopCoroutine("DisableHellpers");
					}
					if ( Input.GetMouseButtonUp(0)){
						isClicked = false;
					}
			}
		}

		}

	}

	/// <summary>
	/// Draws a debug trace: a ray of up to 50 units from the shooting slot (z = 0) toward the given
	/// point, then a second ray from the hit along the surface normal. Vertex 2 is set only if the
	/// second ray hits, and then the line object is switched off.
	/// </summary>
	void ShowBubbleTrace (Vector3 mouseHitPoint) {
		Vector3 emiterPosition = new Vector3(actualBallSlot.position.x, actualBallSlot.position.y, 0);
		Vector3 difference = (mouseHitPoint - emiterPosition);
		Vector3 unitVector = difference / difference.magnitude;
		
		Ray ray = new Ray(emiterPosition, unitVector);
		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, 50)) {
			_testLine.SetPosition(0, emiterPosition);
			_testLine.SetPosition(1, hit.point);
		
			Ray ray2 = new Ray(hit.point, hit.normal);
			RaycastHit hit2;
			if(Physics.Raycast(ray2, out hit2, 50)) {
				_testLine.SetPosition(2, hit2.point);
				_testLine.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The spider appears on slot 0 when the emitter's yaw, cut down to an int, is 270, otherwise
	/// on slot 1. After 0.3 s it takes the loaded bubble, and Update eases it toward the spider
	/// while _stealBubble is set. Preapare reloads at the same time, and 0.2 s later the stolen
	/// bubble is replaced by the nest-destroy effect.
	/// </summary>
	IEnumerator WaitForSpider () {
		SpiderAnimControl.FREEZE = true;
		if((int)_emiter.eulerAngles.y == 270){
			_spiderSlot = 0;
		} else {
			_spiderSlot = 1;
		}
		SpiderAnimControl.FREEZE = true;
		
		_spiderPositions[_spiderSlot].gameObject.animation.Play("SpiderInAnimation");
		freezeShoot = true;
		yield return new WaitForSeconds(0.3f);

		// The bubble is first reset to the launcher so it visibly leaves from there; its collider
		// is switched off so it hits nothing on the way.
		actualBall.transform.position = _shooter.transform.position;

		_stealBubbleObject = actualBall;
		_stealBubbleObject.collider.enabled = false;

		_stealBubble = true;

		actualBall = null;
		freezeShoot = false;
		StartCoroutine(Preapare());
		yield return new WaitForSeconds(0.2f);
		_stealBubble = false;
		freezeShoot = false;

		Instantiate(NestDestroyFX,_stealBubbleObject.transform.position, _stealBubbleObject.transform.rotation);
		Destroy(_stealBubbleObject);
	}

	/// <summary>
	/// Shows the slot bubbles that exist; the third only with the stone of choice.
	/// </summary>
	public void TurnOnAllMeshesInSlots() {
		if(actualBall) {
			actualBall.renderer.enabled = true;
		}
		if(firstBall && playerData.stoneOfChoice > 0) {
			firstBall.renderer.enabled = true;
		}
		if(nextBall){
			nextBall.renderer.enabled = true;
		}
	}

	/// <summary>
	/// Main reload after a shot. After _bullet_loading_time it moves next into the shooting slot
	/// and third into next, snaps them after 0.2 s, keeps shots frozen for 0.6 s more, and then
	/// fills the third slot. Power-ups are off for the whole reload.
	/// </summary>
	IEnumerator Preapare () {
		DisablePowerUps();	
		yield return new WaitForSeconds(_bullet_loading_time);
		// With more than one bubble left, next and third are shown and slot switching is allowed.
		if(playerData.playerBubbles > 1) {
			nextBall.renderer.enabled = true;
			firstBall.renderer.enabled = true;
			SwithPlane.enabled = true;
		} else {
			SwithPlane.enabled = false;
		}

		// The queue shifts by reference: until the third slot is refilled below, nextBall and
		// firstBall point to the same GameObject.
		actualBall = nextBall;
		nextBall = firstBall;

		_SwitchController._ActualBall.buuble = actualBall;
		_SwitchController._ActualBall.goUp = true;
		_SwitchController._ActualBall.targetPosition = actualBallSlot.position;
		_SwitchController._ActualBall.onTheMove = true;
		_SwitchController._ActualBall.middlePosition = new Vector3( (actualBallSlot.position.x + nextBallSlot.position.x) / 2, _SwitchController._ActualBall.targetPosition.y + 0.3f,  _SwitchController._ActualBall.targetPosition.z);

		_SwitchController._NextBall.buuble = nextBall;
		_SwitchController._NextBall.goUp = true;
		_SwitchController._NextBall.targetPosition = nextBallSlot.position;
		_SwitchController._NextBall.onTheMove = true;
		_SwitchController._NextBall.middlePosition = new Vector3( (firstBallSlot.position.x + nextBallSlot.position.x) / 2, _SwitchController._NextBall.targetPosition.y + 0.3f,  _SwitchController._NextBall.targetPosition.z);
		

		_switchBubbleAnimation.Play("switchBubble");

		GameObject.Find ("-Sounds").SendMessage ("PlayBubbleChangingSound");

		gameObject.SendMessage ("SetLineColor", actualBall.renderer.material.name);
		// Update holds freezeShoot on for as long as snapBall is set.
		snapBall = true;

		yield return new WaitForSeconds(0.2f);
		
		actualBall.transform.position = actualBallSlot.position;
		nextBall.transform.position = nextBallSlot.position;


		yield return new WaitForSeconds(0.6f);

		snapBall = false;
		freezeShoot = false;

		first = _levelGrid.existingBubbles [UnityEngine.Random.Range(0, _levelGrid.existingBubblesCounter)];

		// With more than two colours on the grid, the parked ballToRestore returns to the third
		// slot if there is one, otherwise a bubble of an existing colour is created. With two or
		// fewer colours, a balls[0] bubble gets a random standard material and matching
		// BUBLE_TYPE.
		if(_levelGrid.existingBubblesCounter > 2) {
			if(ballToRestore == null){
				firstBall = Instantiate (_levelGrid.balls[_levelGrid.existingBubbles[UnityEngine.Random.Range(0, _levelGrid.existingBubblesCounter)]-1], firstBallSlot.position, new Quaternion (0, 180, 0, 0)) as GameObject;
			} else  {
				firstBall = ballToRestore;
			}

			firstBall.transform.position = firstBallSlot.position;
			ballToRestore = null;
		} else {
			firstBall = Instantiate (_levelGrid.balls[0], firstBallSlot.position, new Quaternion (0, 180, 0, 0)) as GameObject;	
			int ran = UnityEngine.Random.Range(0,6);
			firstBall.renderer.sharedMaterial = _levelGrid.STANDARD_BUBBLE_MATERIALS[ran];
			firstBall.gameObject.GetComponent<DropTest>().BUBLE_TYPE = ran;
		}

		// The third slot is shown only with the stone of choice and more than two bubbles left;
		// its collider stays off until it reaches the shooting slot.
		if(playerData.stoneOfChoice > 0 && playerData.playerBubbles > 2){
			firstBall.renderer.enabled = true;
		} else {
			firstBall.renderer.enabled = false;
		}
		firstBall.collider.enabled = false;

		ready = true;
		// A pending steal starts now and keeps shots frozen; otherwise shooting is released.
		if(_waitForSteal){
			SpiderAnimControl.FREEZE = true;
			StartCoroutine(WaitForSpider());
			_waitForSteal = false;
		} else {
			freezeShoot = false;
		}

		// Hides the slots that no longer hold a bubble to shoot: with 2 left only the third is
		// hidden, with 1 left only the loaded bubble is drawn.
		if(playerData.playerBubbles == 2) {
			firstBall.renderer.enabled = false;
			nextBall.renderer.enabled = true;
			actualBall.renderer.enabled = true;
		} else if(playerData.playerBubbles == 1) {
			firstBall.renderer.enabled = false;
			nextBall.renderer.enabled = false;
			actualBall.renderer.enabled = true;
		}

		// Counts reloads as 1, 2, 0, 1, ...; FreezeBubbles acts when the count is 2.
		ShootCounter ++;
		if(ShootCounter == 3) {
			ShootCounter = 0;
		}

		int bubbleID = actualBall.GetComponent<DropTest>().BUBLE_TYPE;
		if(bubbleID < 6) {
		}

		EnablePowerUps();
	}

	/// <summary>
	/// Without the ice-delay stone every call counts down each ice obstacle; with it, only calls
	/// made while ShootCounter is 2 do, which is one reload in three.
	/// </summary>
	public void FreezeBubbles () {

		if(playerData.stoneOfIceDelay > 0) {
			if(ShootCounter == 2) {
				foreach(ObstacleIce el in _levelGrid.ice) {
					if(el) {
						el.DecreaseCouter();
					}
				}
			}
		} else {
			foreach(ObstacleIce el in _levelGrid.ice) {
				if(el) {
					el.DecreaseCouter();
				}
			}
		}

	}

	/// <summary>
	/// Starts firing off the remaining bubbles, one every 0.2 s, until none are left.
	/// </summary>
	public void EndShooting() {
		if(playerData.GetPlayerBubbles() > 0) {
			StartCoroutine(EndShootDelay());
		}

	}

	/// <summary>
	/// The first run destroys the bubble still in the slot. Each run then takes one bubble off the
	/// count and spawns a free-falling bubble of a random standard colour.
	/// </summary>
	IEnumerator EndShootDelay() {
		yield return new WaitForSeconds (0.2f);

		if(lastBubbleInSlotDestroyed == false) {
			Destroy(actualBall);
			lastBubbleInSlotDestroyed = true;
		}
		actualBall = null;

		playerData.DecreasePlayerBubbles();

		next = UnityEngine.Random.Range(0,6);
		actualBall = Instantiate (_levelGrid.balls[0], _shooter.transform.position + new Vector3(0,0,-0.5f), new Quaternion (0, 180, 0, 0)) as GameObject;
		actualBall.renderer.sharedMaterial = _levelGrid.STANDARD_BUBBLE_MATERIALS[next];
		// Layer 2 is Unity's built-in Ignore Raycast layer.
		actualBall.layer = 2;

		GameObject.Find ("-Sounds").SendMessage ("PlayShootSound");
		// Without AttractionControl and with gravity and drag 1.3, the bubble flies freely and
		// does not join the grid.
		Destroy(actualBall.gameObject.GetComponent<AttractionControl>());
		
		actualBall.rigidbody.useGravity = true;
		actualBall.rigidbody.isKinematic = false;
		actualBall.collider.enabled = true;
		actualBall.rigidbody.drag = 1.3f;
		actualBall.transform.parent = null;
		// Adds a random sideways push from -130 to 129 (the integer Random.Range excludes its
		// upper bound) to the forward push.
		actualBall.rigidbody.AddForce(new Vector3(UnityEngine.Random.Range(-130, 130), 0, 0) + _shooter.transform.forward * 22000 * Time.fixedDeltaTime);
		actualBall.name = "endBubble";

		// Calls itself through EndShooting: with three bubbles left, three end bubbles fly out 0.2
		// s apart.
		EndShooting();
	}


	/// <summary>
	/// Closes the acid panel a second time, 0.1 s after the purchase.
	/// </summary>
	IEnumerator ClickOnAcid () {
		
		yield return new WaitForSeconds(0.1f);
		acidController.CloseAcidFun();

		
	}

	/// <summary>
	/// Tells the girl controller about the extra bubble 0.1 s after it is created.
	/// </summary>
	IEnumerator ClickOnExtraBubble () {
		
		yield return new WaitForSeconds(0.1f);
		_girlController.GetExtraBubble();
		
		
	}
	
	/// <summary>
	/// Ends a slot swap: after 0.2 s it snaps all three bubbles onto their slots, plays the change
	/// sound, sets the aiming-line colour from the new loaded bubble and clears rotateBubbles.
	/// </summary>
	IEnumerator StopRotate () {
		yield return new WaitForSeconds(0.2f);
		nextBall.transform.position = nextBallSlot.transform.position;
		actualBall.transform.position = actualBallSlot.transform.position;
		firstBall.transform.position = firstBallSlot.transform.position;

		GameObject.Find ("-Sounds").SendMessage ("PlayBubbleChangingSound");

		gameObject.SendMessage ("SetLineColor", actualBall.renderer.material.name);
		rotateBubbles = false;
	}

	/// <summary>
	/// Destroys the third-slot bubble, then the next-slot bubble, half a second apart.
	/// </summary>
	public IEnumerator DestroyLastbubblesInSlots () {
		yield return new WaitForSeconds(0.5f);
		Destroy(firstBall);
		yield return new WaitForSeconds(0.5f);
		Destroy(nextBall);
	}
}
