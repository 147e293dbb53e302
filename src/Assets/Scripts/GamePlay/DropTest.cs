/*
 * Runs the per-bubble grid searches for the bubble shooter. TestNeightbors flood-fills through
 * same-coloured neighbours found by probing six hex offsets with OverlapSphere. Each visited
 * bubble is queued in LevelControl.OBJESTS_TO_DESTROY with a staggered hide effect, and
 * different-coloured neighbours are marked toDrop. TestNeightborsDrop spreads toDelete through
 * every connected bubble regardless of colour. Setting _preapareToRefresh makes Update run
 * Refresh, which calls LevelControl.DestroyBubbles after 0.1 s and clears isChecked. OnDestroy
 * restores frozen ice neighbours and counts down disaster obstacles.
 */
using UnityEngine;
using System.Collections;

public class DropTest : MonoBehaviour {
	
	public bool isChecked = false;
	public bool toDrop = false;
	public bool toDelete = true;	
	public bool isMain = false;
	public bool isIceParrent = false;
	public bool isObstacle = false;
	//bubble INT color -> like in colors.ini
	public int BUBLE_TYPE = 0;	
	public bool haveIce = false;
	
	/// <summary>
	/// Scratch buffers that are reused on every search; tmp holds the last OverlapSphere result.
	/// </summary>
	private Vector3[] neightborsOfCollider = new Vector3[6];
	private GameObject[] tab = new GameObject[6];
	private Collider[] tmp;
	private int counter;
	
	private LevelControl _levelControlobject;
	private PlayerControler _playerControler;
	public bool _preapareToRefresh = false;
	
	public int unfrezeCounter = 0;
	/// <summary>
	/// Filled by TestNeightbors with at most one entry per probe, so six slots cover all
	/// neighbours.
	/// </summary>
	public ObstacleIceChild[] objectsToUnFreeze = new ObstacleIceChild[6];
	
	private GamePlayUserData _userData;
	public bool wasDubled = false;
	
	/// <summary>
	/// Shared by every instance. Each scheduled hide adds 0.01 s, so a popped group fades one
	/// bubble after another.
	/// </summary>
	public static float DESTROY_DELAY_TIME = 0.0f;
	
	
	// Use this for initialization
	void Awake () {
		// Requires scene objects named "-MainComponents" and "-Player_Prefab"; without them these
		// lookups fail in Awake.
		_userData = GameObject.Find("-MainComponents").GetComponent("GamePlayUserData") as GamePlayUserData;
		_levelControlobject = GameObject.Find("-MainComponents").GetComponent("LevelControl") as LevelControl;
		_playerControler = GameObject.Find("-Player_Prefab").GetComponent("PlayerControler") as PlayerControler;
	}
	
	void Start () {
		// A bubble is marked as an ice parent only if it carries ObstacleIce while the level is
		// still loading.
		if (this.gameObject.GetComponent("ObstacleIce") && LevelControl.isGameLoading)
		{
			isIceParrent = true;
		}
	}
	
	/// <summary>
	/// Hides the renderer after the delay and starts its particle emitter if it has one, and it
	/// skips objects already destroyed. The delay is read when the coroutine starts, because
	/// StartCoroutine runs the body up to the first yield at once.
	/// </summary>
	IEnumerator DesroyDelay(GameObject _element){
		yield return new WaitForSeconds(DESTROY_DELAY_TIME);
		if (_element) {
			_element.renderer.enabled = false;
			if (_element.particleEmitter) {
				_element.particleEmitter.emit = true;
			}
		}
	}
		
	// Update is called once per frame
	void Update () {		
		if (_preapareToRefresh)
		{
			// The flag is cleared in the same frame, so each request starts only one Refresh.
			StartCoroutine(Refresh());
			_preapareToRefresh = false;	
		}
	}
	
	void OnDestroy () {
		// When the last disaster bubble is destroyed, the "Helpers" object is sent
		// DisableImmortal. The > 0 guard keeps the count from going below zero.
		if (this.gameObject.name == "DisasterBubble(Clone)" && LevelGridLoader.DISASTER_OBSTACLES > 0)
		{
			LevelGridLoader.DISASTER_OBSTACLES--;
			if (LevelGridLoader.DISASTER_OBSTACLES <= 0)
			{
				GameObject.Find("Helpers").SendMessage("DisableImmortal");
			}
		}	
	
		// Any ice pieces found next to this bubble during the last search are reset once it is
		// gone.
		foreach (ObstacleIceChild item in objectsToUnFreeze)
		{
			if (item)
			{
				item.RestartTmp();
			}
		}
		
	}
	
	/// <summary>
	/// Marks this bubble as checked before probing, so the recursion visits each same-coloured
	/// bubble once.
	/// </summary>
	public void TestNeightbors(string colorName)
	{
		unfrezeCounter = 0;
		objectsToUnFreeze = new ObstacleIceChild[6];
		isChecked=true;
		LevelControl.OBJESTS_TO_DESTROY.Add(this.gameObject);	
		
		// do the destroy effect
		
		int destroyedObjectsCounter = LevelControl.OBJESTS_TO_DESTROY.Count;
		// The first three queued bubbles are scheduled together once a group reaches three, and
		// each later one schedules itself. Starting from 0, the delays are 0.00, 0.01 and 0.02,
		// and a fourth bubble gets 0.04 because the time is raised before it is used.
		if ( destroyedObjectsCounter == 3)
		{
			StartCoroutine(DesroyDelay(LevelControl.OBJESTS_TO_DESTROY[0]));
			DESTROY_DELAY_TIME += 0.01f;
			StartCoroutine(DesroyDelay(LevelControl.OBJESTS_TO_DESTROY[1]));
			DESTROY_DELAY_TIME += 0.01f;
			StartCoroutine(DesroyDelay(LevelControl.OBJESTS_TO_DESTROY[2]));
			DESTROY_DELAY_TIME += 0.01f;
		}
		else if ( destroyedObjectsCounter > 3)
		{
			DESTROY_DELAY_TIME += 0.01f;
			StartCoroutine(DesroyDelay(this.gameObject));
		}	
				
					
		// Colours are compared by the first three characters of the material name, and a match
		// counts toward LevelControl's counter.
		if((this.gameObject.renderer.sharedMaterial).name.Substring(0,3)==colorName)
		{
			LevelControl.IncreaseCounter(1);
		}
		
		Vector3 position = this.transform.position;
		// Insert Into array all our neoghtbors positions
		neightborsOfCollider[0] = new Vector3(position.x+0.5f, position.y, position.z);
		neightborsOfCollider[1] = new Vector3(position.x-0.5f, position.y, position.z);
		
		neightborsOfCollider[2] = new Vector3(position.x+0.25f, position.y+0.45f, position.z);
		neightborsOfCollider[3] = new Vector3(position.x+0.25f, position.y-0.45f, position.z);
		
		neightborsOfCollider[4] = new Vector3(position.x-0.25f, position.y+0.45f, position.z);
		neightborsOfCollider[5] = new Vector3(position.x-0.25f, position.y-0.45f, position.z);
		
		
		foreach(Vector3 item in neightborsOfCollider)
		{
			
			// The sphere is tiny, so only a collider at that exact cell is hit, and only the first
			// hit is examined.
			tmp = Physics.OverlapSphere(item, 0.01f);
			if(tmp.Length > 0)
			{
				// if is nest
				if (tmp[0].gameObject.name == "nest" || tmp[0].gameObject.name == "nest1")
				{					
					
					// A nest is only tested once at least three bubbles have popped. The player's
					// nest routine is stopped and restarted 0.05 s later through NestCheckDelay.
					if(LevelControl.actualPopCounter >= 3)
					{
						tmp[0].gameObject.GetComponent<NestChild>().TestNest();
						_playerControler.StopNestCorutine();
						GameObject nest = tmp[0].gameObject;
						StartCoroutine(NestCheckDelay(nest));
					}
				}
				
				DropTest drop = tmp[0].gameObject.GetComponent("DropTest") as DropTest;
				
				// This bubble is added once for every occupied neighbour cell, so the list can
				// hold it several times.
				PlayerControler.DropTestToResetList.Add(this);
				
				// Recursion continues only into unchecked neighbours of the same colour; any other
				// bubble touched by the group is flagged toDrop.
				if((tmp[0].gameObject.renderer.material).name.Substring(0,3) == colorName && drop != null && drop.isChecked == false ) // check if matherial name is the same and check if it is not checkd allready
				{
					drop.TestNeightbors(colorName);
				}
				else if (drop != null) //if the name is not same
				{
					drop.toDrop = true;	// set drop to be true
				}	
					
				
				// bubbles invoke
				if(tmp[0].gameObject.tag == "TopOfLayout" && isMain == false && this.gameObject.name!="AcidBubble(Clone)")
				{
					// isMain limits the top-bubble decrement to once per bubble, and acid bubbles
					// never trigger it.
					isMain = true;
					
					_userData.DecreaseTopBubbles();					
					
				}
				
				// get all the ice objcts to unfreze it 
				if( (tmp[0].gameObject.renderer.material).name == "-Ice_f (Instance)")
				{
					ObstacleIceChild tempIce = tmp[0].gameObject.GetComponent("ObstacleIceChild") as ObstacleIceChild;
					
					// Neighbours using the frozen ice material are remembered so OnDestroy can
					// reset them.
					objectsToUnFreeze[unfrezeCounter] = tempIce;
					unfrezeCounter += 1;					
					
				}
			}
			
		}
	}
	
	IEnumerator NestCheckDelay(GameObject _nest){
		yield return new WaitForSeconds(0.05f);
		if (_nest) {
			_playerControler.RunNestCorutine(_nest);	
		}
	}

	/// <summary>
	/// Marks this bubble and recurses into neighbours whose toDelete is still false, which flags
	/// every bubble connected to the start cell.
	/// </summary>
	public void TestNeightborsDrop()
	{
		toDelete = true;
		Vector3 position = this.transform.position;
		// Insert Into array all our neoghtbors positions
		neightborsOfCollider[0] = new Vector3(position.x+0.5f, position.y, position.z);
		neightborsOfCollider[1] = new Vector3(position.x-0.5f, position.y, position.z);
		
		neightborsOfCollider[2] = new Vector3(position.x+0.25f, position.y+0.45f, position.z);
		neightborsOfCollider[3] = new Vector3(position.x+0.25f, position.y-0.45f, position.z);
		
		neightborsOfCollider[4] = new Vector3(position.x-0.25f, position.y+0.45f, position.z);
		neightborsOfCollider[5] = new Vector3(position.x-0.25f, position.y-0.45f, position.z);
		
		
		foreach(Vector3 item in neightborsOfCollider)
		{
			
			tmp = Physics.OverlapSphere(item, 0.01f);
			if(tmp.Length > 0)
			{				
				
				DropTest drop = tmp[0].gameObject.GetComponent("DropTest") as DropTest;
				if(drop != null && drop.toDelete == false)
				{
					drop.toDelete = true;
					drop.TestNeightborsDrop();
				}
			}
			
		}
	}
	
	/// <summary>
	/// The score is increased by the current multiplier, and shooting is unfrozen.
	/// </summary>
	public void DestroyMyself()
	{		
		Object.Destroy(this.gameObject);
		_userData.AddPlayerScore(GamePlayUserData._actualGameplayMultiplier);
		PlayerControler.freezeShoot = false;
	}
	

	IEnumerator Refresh () {
	    yield return new WaitForSeconds(0.1f);		
		// Runs 0.1 s after the request; isChecked is cleared afterwards so the bubble can join a
		// later search.
		_levelControlobject.DestroyBubbles();
		isChecked = false;
	}
	
	
	public void DubbleBubble () {
		if (!wasDubled)
		{
			// The flag is set before cloning, so the clone copies wasDubled as true and cannot
			// double again. The copy is placed 0.5 units higher.
			wasDubled = true;
			GameObject newBalloon = Instantiate(this.gameObject, transform.position + new Vector3(0f, 0.5f, 0f), transform.rotation) as GameObject;		
			if (newBalloon.renderer) {
			    newBalloon.renderer.material = this.gameObject.renderer.material;
			}
		}
	}
	
}
