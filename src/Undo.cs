/*
 * Records bubbles and restores them on undo. AddElement appends BubbleModel snapshots to a list.
 * WaitForRestore raises the undo lock and, half a second later, calls Restore. Restore destroys
 * every "bubble"-tagged object, empties the level grid's obstacle registries and rebuilds each
 * recorded bubble by its type code, registering obstacles back into _levelGrid. Timed coroutines
 * then finish the job: the ice links, the helper buttons, and the player's ball slots and
 * counters, which release the lock last. The cure and burst flags, the static inProgressUndo and
 * the tmp collider buffer are shared between these steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Undo : MonoBehaviour {

	/// <summary>
	/// Snapshots are replayed by Restore in insertion order. Restore reads this list but does not
	/// clear it, so calling Restore again rebuilds the same layout.
	/// </summary>
	public List<BubbleModel> DropedbubblesToRestore = new List<BubbleModel>();

	/// <summary>
	/// Both flags are reset at the start of Restore and set while the layout is rebuilt. Burst is
	/// set by a non-parent ice bubble, and cure by an infected bubble or a reached infection child.
	/// TurnOnHelpersDelay reads them 0.9 s later.
	/// </summary>
	public bool allowToBurst;
	public bool allowToCure;
	public StarsControler _STARS;
	public HellpersController _helpers;
	public Material _undoDisabledMaterial;
	public Material _undoEnabledMaterial;
	public GameObject UndoLock;

	/// <summary>
	/// Stays true from WaitForRestore until PlayerBubbleDelay ends, which is about 0.5 + 1 + 3
	/// seconds later.
	/// </summary>
	public static bool inProgressUndo;
	
	/// <summary>
	/// Infectors (type 32) are collected during Restore. RestoreInffection uses them as flood-fill
	/// seeds and then clears the list.
	/// </summary>
	private List<ObstacleInfect> INFFECTORS  = new List<ObstacleInfect>();
	/// <summary>
	/// Holds the children marked visited by the last flood fill, so the next RestoreInffection can
	/// unmark them first.
	/// </summary>
	private List<ObstacleInfectChild> VISITED_LIST  = new List<ObstacleInfectChild>();
	 

	/// <summary>
	/// One recorded bubble. A _bubleType of -1 is skipped by Restore. The ice fields are read only
	/// for types 11-16, and _bombCounter only for type 8.
	/// </summary>
	public struct BubbleModel{
		public Vector3 _bubblePosition;
		public int _bubleType;
		public bool _IceParent;
		public int _iceChildCount;
		public bool _iceIsActive;
		public int _bombCounter;
	}

	/// <summary>
	/// Prefabs and materials are mostly indexed directly by type code. The exceptions: types 50-54
	/// use prefabs 34-38; types 33-38 use prefab type-33 with prefab 33 as an overlay; and type 39
	/// uses material 32.
	/// </summary>
	public GameObject[] BubblesTemplate;
	public Material[] BubblesMaterialsTemplate;

	/// <summary>
	/// Snapshot values that RestorePlayerBubbles writes back into _usterData. Restore moves the
	/// bullets layout to layoutPosition before re-parenting the rebuilt bubbles.
	/// </summary>
	public int currentSlots;
	public int score;
	public Collider UndoButton;
	public Vector3 layoutPosition;
	public int bubblesCount;

	public PlayerControler _playerControler;
	public LevelControl _levelControl;
	public GamePlayUserData _usterData;
	public LevelGridLoader _levelGrid;

	void Start () {
		inProgress = false;
	}


	/// <summary>
	/// Must be assigned before EnableUndoButton or DisableUndoButton is called, since both
	/// dereference it directly.
	/// </summary>
	public static GameObject _undoButtonIcon = null;
	
	/// <summary>
	/// The collider is toggled together with the material, so the disabled button also stops
	/// receiving clicks.
	/// </summary>
	public void EnableUndoButton()
	{	
		_undoButtonIcon.renderer.material = _undoEnabledMaterial;
		_undoButtonIcon.collider.enabled = true;	
	}

	public void DisableUndoButton()
	{
		_undoButtonIcon.renderer.material = _undoDisabledMaterial;
		_undoButtonIcon.collider.enabled = false;
	}

	
	/// <summary>
	/// Values are copied into a new struct, so later changes to the source bubble do not affect the
	/// snapshot.
	/// </summary>
	public void AddElement(int typeOfBubble, Vector3 positionOfBubble, bool isIceParent, bool isActive, int iceChildCount,int BombCounter)
	{
		BubbleModel bm  = new BubbleModel();
		bm._bubleType = typeOfBubble;
		bm._bubblePosition = positionOfBubble;
		bm._IceParent = isIceParent;
		bm._iceIsActive = isActive;
		bm._iceChildCount = iceChildCount;
		bm._bombCounter = BombCounter;
		DropedbubblesToRestore.Add(bm);
	}

	public void CheckUndostatus()
	{
		Debug.Log("----------------------------");
		Debug.Log(" Liczba elementow do cofniecia : " + DropedbubblesToRestore.Count);
		Debug.Log("----------------------------");
		foreach(BubbleModel bm in DropedbubblesToRestore)
		{
			Debug.Log("Typ : " + bm._bubleType + " Pozycja : " + bm._bubblePosition );
		}


	}

	/// <summary>
	/// Must be started with StartCoroutine. UndoLock is switched on here and switched off only at
	/// the end of PlayerBubbleDelay.
	/// </summary>
	public IEnumerator WaitForRestore()
	{
		UndoLock.SetActive(true);
		inProgressUndo = true;
		yield return new WaitForSeconds(0.5F);
		Restore();
	}







	/// <summary>
	/// Rebuilds the board from DropedbubblesToRestore. Afterwards it starts the follow-up
	/// coroutines, disables undo and reseeds infection.
	/// </summary>
	public void Restore()
	{
		allowToBurst = false;
		allowToCure = false;

		// Each registry gets a fresh 30-slot array and a zero counter. A 31st registration of one
		// kind would throw IndexOutOfRangeException.
		_levelGrid.ice = new ObstacleIce[30];
		_levelGrid.ObstacleIceCounter = 0;
		_levelGrid.ObstaclesBomb = new ObstacleBomb[30];
		_levelGrid.ObstacleBombCounter = 0;
		_levelGrid.ObstacleRoratrCounter = 0;
		_levelGrid.ObstaclesRotate = new ObstacleRotate[30];
		_levelGrid.spawn = new ObstacleSpawn[30];
		_levelGrid.ObstacleSpawnCounter = 0;
		_levelGrid.ObstaclesInfect = new ObstacleInfect[30];
		_levelGrid.ObstacleInfectCounter = 0;
		int counter  = 0;
		// Every bubble-tagged object is removed, including the balls in the player's slots.
		// RestorePlayerBubbles later re-adopts the rebuilt ones by position.
		GameObject[] destroyList =  GameObject.FindGameObjectsWithTag("bubble");
		foreach (GameObject go in destroyList)
		{
			Destroy(go);
		}
		// The layout goes back to its recorded position first, so bubbles parented to it below
		// keep the intended local coordinates.
		_levelControl._bulletsLayout.transform.position =  layoutPosition;
		foreach(BubbleModel bm in DropedbubblesToRestore)
		{
		    
			// A type of -1 is skipped entirely.
			if(bm._bubleType!=-1)
			{
                
				GameObject go;
				if(bm._bubleType == 10)
				{
					go = Instantiate(BubblesTemplate[bm._bubleType], bm._bubblePosition, Quaternion.identity) as GameObject;
					go.gameObject.transform.FindChild("nest1").GetComponent<DropTest>().BUBLE_TYPE = bm._bubleType;
					// isMain marks a bubble whose y lies strictly between -0.52 and -0.48. For
					// example, -0.5 qualifies, but -0.95 or -0.48 does not.
					if(go.transform.localPosition.y < -0.48F){
						if(go.transform.localPosition.y > -0.52F)
						{
							go.gameObject.GetComponent<DropTest>().isMain = true;
						}
					} 
					// Only bubbles above y = -5 are attached to the bullets layout. Lower ones
					// stay at the scene root.
					if(go.transform.position.y > -5)
					{
						go.transform.parent = 	_levelControl._bulletsLayout.transform;
					}

				}
				else if(bm._bubleType > 10 && bm._bubleType < 17)
				{	
						LevelGridLoader.STATISTIC_CTYSTAL = LevelGridLoader.STATISTIC_CTYSTAL + 1;
						go = Instantiate(BubblesTemplate[bm._bubleType],bm._bubblePosition, new Quaternion(0,180,0,0)) as GameObject;	
						go.renderer.sharedMaterial = BubblesMaterialsTemplate[bm._bubleType];
						if(bm._bubleType == 11)
						{
							go.GetComponent<ObstacleIceChild>().lastMaterial = _levelGrid.STANDARD_BUBBLE_MATERIALS[0];
							if(bm._IceParent)
							{
								go.GetComponent<DropTest>().isIceParrent = true;
								_levelGrid.ice[_levelGrid.ObstacleIceCounter] = go.GetComponent<ObstacleIce>();
								_levelGrid.ObstacleIceCounter = _levelGrid.ObstacleIceCounter + 1;

							}
							else
							{
								go.GetComponent<DropTest>().isIceParrent = false;

								allowToBurst = true;


							}
						}
						else if(bm._bubleType == 12)
						{
							go.GetComponent<ObstacleIceChild>().lastMaterial = _levelGrid.STANDARD_BUBBLE_MATERIALS[1];
							if(bm._IceParent)
							{
								go.GetComponent<DropTest>().isIceParrent = true;
								_levelGrid.ice[_levelGrid.ObstacleIceCounter] = go.GetComponent<ObstacleIce>();
								_levelGrid.ObstacleIceCounter = _levelGrid.ObstacleIceCounter + 1;
								
							}
							else
							{
								go.GetComponent<DropTest>().isIceParrent = false;
								allowToBurst = true;
							}
						}
						else if(bm._bubleType == 13)
						{
							go.GetComponent<ObstacleIceChild>().lastMaterial = _levelGrid.STANDARD_BUBBLE_MATERIALS[2];
							if(bm._IceParent)
							{
								go.GetComponent<DropTest>().isIceParrent = true;
								_levelGrid.ice[_levelGrid.ObstacleIceCounter] = go.GetComponent<ObstacleIce>();
								_levelGrid.ObstacleIceCounter = _levelGrid.ObstacleIceCounter + 1;
								
							}
							else
							{
								go.GetComponent<DropTest>().isIceParrent = false;
								allowToBurst = true;
							}
						}
						else if(bm._bubleType == 14)
						{
							go.GetComponent<ObstacleIceChild>().lastMaterial = _levelGrid.STANDARD_BUBBLE_MATERIALS[3];
							if(bm._IceParent)
							{
								go.GetComponent<DropTest>().isIceParrent = true;
								_levelGrid.ice[_levelGrid.ObstacleIceCounter] = go.GetComponent<ObstacleIce>();
								_levelGrid.ObstacleIceCounter = _levelGrid.ObstacleIceCounter + 1;
								
							}
							else
							{
								go.GetComponent<DropTest>().isIceParrent = false;
								allowToBurst = true;
							}
						}
						else if(bm._bubleType == 15)
						{
							go.GetComponent<ObstacleIceChild>().lastMaterial = _levelGrid.STANDARD_BUBBLE_MATERIALS[4];
							if(bm._IceParent)
							{
								go.GetComponent<DropTest>().isIceParrent = true;
								_levelGrid.ice[_levelGrid.ObstacleIceCounter] = go.GetComponent<ObstacleIce>();
								_levelGrid.ObstacleIceCounter = _levelGrid.ObstacleIceCounter + 1;
								
							}
							else
							{
								go.GetComponent<DropTest>().isIceParrent = false;
								allowToBurst = true;
							}
						}
						else if(bm._bubleType == 16)
						{
							go.GetComponent<ObstacleIceChild>().lastMaterial = _levelGrid.STANDARD_BUBBLE_MATERIALS[5];
							if(bm._IceParent)
							{
								go.GetComponent<DropTest>().isIceParrent = true;
								_levelGrid.ice[_levelGrid.ObstacleIceCounter] = go.GetComponent<ObstacleIce>();
								_levelGrid.ObstacleIceCounter = _levelGrid.ObstacleIceCounter + 1;
								
							}
							else
							{
								go.GetComponent<DropTest>().isIceParrent = false;
								allowToBurst = true;
							}
						}

						if(go.transform.position.y > -5)
						{
							go.transform.parent = 	_levelControl._bulletsLayout.transform;
						}

						// Every ice bubble gets haveIce. A non-parent loses its ObstacleIce
						// component. A parent relinks its recorded number of children 1.5 s later.
						go.GetComponent<DropTest>().haveIce = true;
						if(!go.GetComponent<DropTest>().isIceParrent)
						{
							Destroy(go.GetComponent<ObstacleIce>());
						}
						else
						{
							StartCoroutine(RestoreIceDelay(bm._iceChildCount, go.GetComponent<ObstacleIce>()));
						}
						go.gameObject.GetComponent<ObstacleIceChild>().isActive = bm._iceIsActive;
	
					if(go.transform.localPosition.y < -0.48F){
						if(go.transform.localPosition.y > -0.52F)
						{
							go.gameObject.GetComponent<DropTest>().isMain = true;
						}
					}
				}
				else if(bm._bubleType == 50)
				{
					go = Instantiate(BubblesTemplate[34],bm._bubblePosition, new Quaternion(0,180,0,0)) as GameObject;	
					go.rigidbody.isKinematic = false;
					go.rigidbody.useGravity = false;
					go.gameObject.GetComponent<DropTest>().toDelete = true;
					if(go.transform.position.y > -5)
					{
						go.transform.parent = 	_levelControl._bulletsLayout.transform;
					}
					go.gameObject.GetComponent<DropTest>().BUBLE_TYPE = bm._bubleType;
					go.collider.enabled = true;
				}
				else if(bm._bubleType == 51)
				{
					go = Instantiate(BubblesTemplate[35],bm._bubblePosition, new Quaternion(0,180,0,0)) as GameObject;	
					go.rigidbody.useGravity = false;
					go.gameObject.GetComponent<DropTest>().toDelete = true;
					if(go.transform.position.y > -5)
					{
						go.transform.parent = 	_levelControl._bulletsLayout.transform;
					}
					go.gameObject.GetComponent<DropTest>().BUBLE_TYPE = bm._bubleType;
					go.collider.enabled = true;
				}
				else if(bm._bubleType == 52)
				{
					go = Instantiate(BubblesTemplate[36],bm._bubblePosition, new Quaternion(0,180,0,0)) as GameObject;	
					go.rigidbody.useGravity = false;
					go.gameObject.GetComponent<DropTest>().toDelete = true;
					if(go.transform.position.y > -5)
					{
						go.transform.parent = 	_levelControl._bulletsLayout.transform;
					}
					go.gameObject.GetComponent<DropTest>().BUBLE_TYPE = bm._bubleType;
					go.collider.enabled = true;
				}
				else if(bm._bubleType == 53)
				{
					go = Instantiate(BubblesTemplate[37],bm._bubblePosition, new Quaternion(0,180,0,0)) as GameObject;	
					go.rigidbody.useGravity = false;
					go.gameObject.GetComponent<DropTest>().toDelete = true;
					if(go.transform.position.y > -5)
					{
						go.transform.parent = 	_levelControl._bulletsLayout.transform;
					}
					go.gameObject.GetComponent<DropTest>().BUBLE_TYPE = bm._bubleType;
					go.collider.enabled = true;
				}
				else if(bm._bubleType == 54)
				{
					go = Instantiate(BubblesTemplate[38],bm._bubblePosition, new Quaternion(0,180,0,0)) as GameObject;	
					go.rigidbody.useGravity = false;
					go.gameObject.GetComponent<DropTest>().toDelete = true;
					if(go.transform.position.y > -5)
					{
						go.transform.parent = 	_levelControl._bulletsLayout.transform;
					}
					go.gameObject.GetComponent<DropTest>().BUBLE_TYPE = bm._bubleType;
					go.collider.enabled = true;
				}
				//INF
				else if(bm._bubleType > 32 && bm._bubleType < 39)
				{
						go = Instantiate(BubblesTemplate[bm._bubleType - 33],bm._bubblePosition, new Quaternion(0,180,0,0)) as GameObject;						
						if(go.GetComponent<AttractionControl>())
						{
							Destroy(go.GetComponent<AttractionControl>());
						}
						go.rigidbody.useGravity = false;
						go.gameObject.GetComponent<DropTest>().toDelete = true;
						if(go.transform.position.y > -5)
						{
							go.transform.parent = 	_levelControl._bulletsLayout.transform;
						}
						go.gameObject.GetComponent<DropTest>().BUBLE_TYPE = bm._bubleType;
						if(go.transform.localPosition.y < -0.48F){
							if(go.transform.localPosition.y > -0.52F)
							{
								go.gameObject.GetComponent<DropTest>().isMain = true;
							}
						}
						GameObject ball = Instantiate(BubblesTemplate[33],bm._bubblePosition + new Vector3(0,0,-0.2F), new Quaternion(0,180,0,0)) as GameObject;	
						ball.transform.parent = go.gameObject.transform;

						go.gameObject.AddComponent<ObstacleInfectChild>();
						go.gameObject.GetComponent<ObstacleInfectChild>().lastMaterial = BubblesMaterialsTemplate[bm._bubleType - 33];
						go.gameObject.name = "Inf";
						allowToCure = true;

						LevelGridLoader.STATISTIC_INFECT = LevelGridLoader.STATISTIC_INFECT + 1;   
				}
				
				else
				{
					go = Instantiate(BubblesTemplate[bm._bubleType],bm._bubblePosition, new Quaternion(0,180,0,0)) as GameObject;						
					if(go.GetComponent<AttractionControl>())
					{
						Destroy(go.GetComponent<AttractionControl>());
					}
					if(bm._bubleType == 39){
						go.renderer.sharedMaterial = BubblesMaterialsTemplate[32];
					}else{
						go.renderer.sharedMaterial = BubblesMaterialsTemplate[bm._bubleType];
					}
					go.rigidbody.isKinematic = true;
					go.rigidbody.useGravity = false;
					go.gameObject.GetComponent<DropTest>().toDelete = true;
					if(go.transform.position.y > -5)
					{
						go.transform.parent = 	_levelControl._bulletsLayout.transform;
					}
					go.gameObject.GetComponent<DropTest>().BUBLE_TYPE = bm._bubleType;
					// Bombs get their countdown back and are re-registered so the grid sees them.
					if(bm._bubleType == 8)
					{
							
						ObstacleBomb bomb = go.GetComponent<ObstacleBomb>();
						bomb.timeCounter = bm._bombCounter;
						_levelGrid.ObstaclesBomb[_levelGrid.ObstacleBombCounter] = bomb;
						_levelGrid.ObstacleBombCounter ++;
						LevelGridLoader.STATISTIC_BOMBS = LevelGridLoader.STATISTIC_BOMBS + 1;
					}
					else if(bm._bubleType == 9)
					{
						ObstacleRotate rotate = go.GetComponent<ObstacleRotate>();
						_levelGrid.ObstaclesRotate[_levelGrid.ObstacleRoratrCounter] = rotate;
						_levelGrid.ObstacleRoratrCounter ++;
					}
					else if(bm._bubleType == 32)
					{
						ObstacleInfect infect = go.GetComponent<ObstacleInfect>();
						_levelGrid.ObstaclesInfect[_levelGrid.ObstacleInfectCounter] = infect;
						_levelGrid.ObstacleInfectCounter ++;
						INFFECTORS.Add(infect);

					}
					else if(bm._bubleType == 39)
					{
						ObstacleInfectChild infectChild = go.GetComponent<ObstacleInfectChild>();
						infectChild.lastMaterial = BubblesMaterialsTemplate[1];
						allowToCure = true;

					}
					else if(bm._bubleType > 16 && bm._bubleType < 23)
					{
						go.gameObject.GetComponent<ObstacleLock>().LockNeightbors();
					}
					else if(bm._bubleType > 23 && bm._bubleType < 30)
					{
						ObstacleSpawn spawn = go.GetComponent<ObstacleSpawn>();
						_levelGrid.spawn[_levelGrid.ObstacleSpawnCounter] = spawn;
						_levelGrid.ObstacleSpawnCounter ++;
					}
					
					if(go.transform.localPosition.y < -0.48F){
											if(go.transform.localPosition.y > -0.52F)
											{
												go.gameObject.GetComponent<DropTest>().isMain = true;
											}
					}

				}
			}
			counter ++;
		}

		// The flood fill runs synchronously now. The player data is restored after 1 s, and the
		// helpers are evaluated after 0.9 s.
		StartCoroutine(PlayerBubbleDelay());
		LevelControl.canUndo = false;
		DisableUndoButton();
		RestoreInffection();
		

		StartCoroutine(TurnOnHelpersDelay());
		
	}
	private IEnumerator TurnOnHelpersDelay()
	{
		
		yield return new WaitForSeconds(0.9F);
		
		if(allowToCure)
		{
			_helpers.EnableCure();
		}
		if(allowToBurst)
		{
			_helpers.EnableBurst();
		}
		
	}

	/// <summary>
	/// Clears the previous fill's visited marks. The null-style check skips children already
	/// destroyed. It then marks each infector visited and floods outward from it. More visited
	/// entries than infectors means at least one child was reached: for example, 2 infectors and 3
	/// children give 5 &gt; 2, which enables cure.
	/// </summary>
	void RestoreInffection()
	{
		foreach(ObstacleInfectChild o in VISITED_LIST)
		{
			if(o)
			{
				o.isVisited = false;
			}
		}

		VISITED_LIST = new List<ObstacleInfectChild>();
		
		foreach(ObstacleInfect o in INFFECTORS)
		{	
			o.gameObject.GetComponent<ObstacleInfectChild>().isVisited = true;
			VISITED_LIST.Add(o.gameObject.GetComponent<ObstacleInfectChild>());
			TestNeightbors(o.transform.position, o);
		}
		if(VISITED_LIST.Count > INFFECTORS.Count)
		{
			allowToCure = true;
			Debug.Log("Wlaczam1");
		}
		INFFECTORS.Clear();
	}

	/// <summary>
	/// Probes four grid neighbours: right (+0.5, 0), lower right (+0.25, -0.45), lower left (-0.25,
	/// -0.45) and left (-0.5, 0). Only the first collider at each probe is examined. Infectors are
	/// never claimed. An unvisited child not yet in the parent's list is marked, linked to the
	/// parent and used as the next origin, and the visited flag stops cycles.
	/// </summary>
	void TestNeightbors(Vector3 mainPosition, ObstacleInfect parrent)
	{
		Vector3[] rays = new Vector3[4];
		Vector3 baze = mainPosition;
		rays[0] = new Vector3(baze.x+0.5F,  baze.y ,baze.z);
		rays[1] = new Vector3(baze.x+0.25F, baze.y-0.45F,baze.z);
		rays[2] = new Vector3(baze.x-0.25F, baze.y-0.45F,baze.z);
		rays[3] = new Vector3(baze.x-0.5F,  baze.y ,baze.z);
		foreach (Vector3 v in rays) {
			if(Physics.OverlapSphere(v, 0.15F).Length > 0)
			{
				// tmp is the shared field, so the recursive call below overwrites it. This is
				// harmless only because the loop reassigns it before the next read.
				tmp = Physics.OverlapSphere(v, 0.15F);	            	
				if(tmp[0].gameObject.GetComponent<ObstacleInfectChild>())
				{
					if(!tmp[0].GetComponent<ObstacleInfect>())
					{
							if(!tmp[0].gameObject.GetComponent<ObstacleInfectChild>().isVisited)
							{
							   allowToCure = true;
								if(!parrent.listOfChilds.Contains(tmp[0].gameObject.GetComponent<ObstacleInfectChild>()))
								{
								  tmp[0].gameObject.GetComponent<ObstacleInfectChild>().isVisited = true;
								  VISITED_LIST.Add(tmp[0].gameObject.GetComponent<ObstacleInfectChild>());
								  tmp[0].gameObject.GetComponent<ObstacleInfectChild>().infectedParent = parrent;
								  parrent.listOfChilds.Add(tmp[0].gameObject.GetComponent<ObstacleInfectChild>());
								  TestNeightbors(tmp[0].gameObject.transform.position, parrent);
								}
              				}
					}
				}
			}
		}
	}



	#region RESTORE ICE INFFECTION
	/// <summary>
	/// The 1.5 s delay lets the other rebuilt bubbles and their colliders settle before the
	/// downward probes run.
	/// </summary>
	IEnumerator RestoreIceDelay(int childCount, ObstacleIce parent)
	{
		yield return new WaitForSeconds(1.5F);
		RestoreIceInfection(childCount, parent);
		yield return new WaitForSeconds(1.5F);
	}


	/// <summary>
	/// Rebuilds an ice parent's child list, starting with the parent's own ObstacleIceChild. It
	/// probes in a zigzag below the parent, childCount + 2 times. Both probes drop 0.45 each pass,
	/// and the pass alternates right and left. With childCount 2, the probes sit at (+0.25, -0.45),
	/// (-0.25, -0.9), (+0.25, -1.35) and (-0.25, -1.8). Up to two colliders per probe are linked,
	/// and each gets left set opposite to the probe side.
	/// </summary>
	void RestoreIceInfection(int childCount, ObstacleIce parent)
	{
		parent.listOfChilds.Clear();
		parent.listOfChilds.Add(parent.gameObject.GetComponent<ObstacleIceChild>());
		

		Vector3[] rays = new Vector3[2];
		Vector3 baze =  parent.gameObject.transform.position;

		Vector3 rayToRun = new Vector3();
		Collider[] tmp = new Collider[5];

		// z is forced to 0 instead of the parent's z.
		rays[0] = new Vector3(baze.x+0.25F,  baze.y-0.45F ,0);
		rays[1] = new Vector3(baze.x-0.25F,  baze.y-0.45F ,0);

		bool left = true;
		for(int i = 0; i < childCount + 2; i++)
		{

			if(left)
			{
			 		rayToRun = rays[0];
			}
				if(!left)
				{
		 			rayToRun = rays[1];
				}
			if(Physics.OverlapSphere(rayToRun, 0.15F).Length > 0)
			{
				tmp = Physics.OverlapSphere(rayToRun, 0.15F);
				
				if(tmp.Length > 2)
				{
					Debug.Log(tmp.Length + "===============");
				}
				
				if(Physics.OverlapSphere(rayToRun, 0.15F).Length>1 && tmp[1].gameObject.GetComponent<ObstacleIceChild>() )
				{
					ObstacleIceChild o = tmp[1].gameObject.GetComponent<ObstacleIceChild>();
					parent.listOfChilds.Add(o);
					o.infectedParent = parent;
					o.left = !left;
					allowToCure = true;

				}
					if(tmp[0].gameObject.GetComponent<ObstacleIceChild>() )
					{
						ObstacleIceChild oo = tmp[0].gameObject.GetComponent<ObstacleIceChild>();
						parent.listOfChilds.Add(oo);
						oo.infectedParent = parent;
						oo.left = !left;
						allowToCure = true;
						
					}
				
				
			}
			rays[0] -= new Vector3(0, 0.45F ,0);
			rays[1] -= new Vector3(0, 0.45F ,0);
			left = !left;
		}
	}
	#endregion

	/// <summary>
	/// Scratch buffer shared by TestNeightbors and RestorePlayerBubbles. RestoreIceInfection
	/// shadows it with a local variable.
	/// </summary>
	Collider[] tmp;

	bool inProgress;

	/// <summary>
	/// Gives the rebuilt board a second to exist before the slots are probed. The input lock is
	/// then held for 3 more seconds.
	/// </summary>
	IEnumerator PlayerBubbleDelay()
	{
		yield return new WaitForSeconds(1F);
		RestorePlayerBubbles();
		yield return new WaitForSeconds(3F);
		UndoLock.SetActive(false);
		inProgressUndo = false;
	}

	/// <summary>
	/// Writes back the recorded counts, slots and score. The Add calls pass 0, so the values just
	/// assigned stay unchanged.
	/// </summary>
	void RestorePlayerBubbles()
	{
		_usterData.playerBubbles = bubblesCount;
		_usterData.AddPlayerBubbles(0);
		_usterData.currentTopDropedBubbles = currentSlots;
		_usterData.CheckTopBubbles();
		_usterData.playerScore  = score;
		_usterData.playerScoreCurrentLevel = score;
		_usterData.AddPlayerScore(0);
		_STARS.RestoreStars();

		// Each slot is probed with a small sphere (radius 0.1, 0.02 or 0.01). The last
		// bubble-tagged collider found is copied into tmp[0]. If tmp[0] is a bubble, it becomes
		// the controller's ball: its collider is off, it has a non-kinematic body without gravity,
		// AttractionControl is ensured, and it is detached from the layout.
		tmp = Physics.OverlapSphere(_playerControler.actualBallSlot.position, 0.1F);	
		if(tmp.Length > 0)
		{
			foreach(Collider c in tmp)
			{
				if(c.tag == "bubble")
				{
					tmp[0] = c;
				}
			}
			
			if(tmp[0].gameObject.tag == "bubble")
			{
				_playerControler.actualBall = null;
				_playerControler.actualBall = tmp[0].gameObject;
				_playerControler.actualBall.collider.enabled = false;
				_playerControler.actualBall.rigidbody.isKinematic = false;
				_playerControler.actualBall.rigidbody.useGravity = false;
				if(_playerControler.actualBall.GetComponent<AttractionControl>() == null)
				{
					_playerControler.actualBall.AddComponent<AttractionControl>();
				}
				_playerControler.actualBall.transform.parent = null;
                
			}
		}
		tmp = Physics.OverlapSphere(_playerControler.nextBallSlot.position, 0.02F);	
		if(tmp.Length > 0)
		{
			foreach(Collider c in tmp)
			{
				if(c.tag == "bubble")
				{
					tmp[0] = c;
				}
			}
			
			if(tmp[0].gameObject.tag == "bubble")
			{
				_playerControler.nextBall = null;
				_playerControler.nextBall = tmp[0].gameObject;
				_playerControler.nextBall.collider.enabled = false;
				_playerControler.nextBall.rigidbody.isKinematic = false;
				_playerControler.nextBall.rigidbody.useGravity = false;
				if(!_playerControler.nextBall.GetComponent<AttractionControl>())
				{
					_playerControler.nextBall.AddComponent<AttractionControl>();
				}
				_playerControler.nextBall.transform.parent = null;	
			}
		}
		
		tmp = Physics.OverlapSphere(_playerControler.firstBallSlot.position, 0.01F);	
		if(tmp.Length > 0)
		{
			foreach(Collider c in tmp)
			{
				if(c.tag == "bubble")
				{
					tmp[0] = c;
				}
			}
			
			if(tmp[0].gameObject.tag == "bubble")
			{
				_playerControler.firstBall = null;
				_playerControler.firstBall = tmp[0].gameObject;
				_playerControler.firstBall.collider.enabled = false;
				_playerControler.firstBall.rigidbody.isKinematic = false;
				_playerControler.firstBall.rigidbody.useGravity = false;
				if(!_playerControler.firstBall.GetComponent<AttractionControl>())
				{
					_playerControler.firstBall.AddComponent<AttractionControl>();
				}
				_playerControler.firstBall.transform.parent = null;	
			}
		}		
		
		_playerControler.CheckBombObstacles();
		// Takes one off _primaryShootCounter.
		_levelControl._primaryShootCounter = _levelControl._primaryShootCounter - 1;
		// actualBall must have been found above, or this line throws. Reading renderer.material
		// makes a material instance, whose name carries the " (Instance)" suffix.
		GameObject.Find("-Player_Prefab").SendMessage("SetLineColor",(_playerControler.actualBall.renderer.material).name);
	}


}
