/*
 * Places a new bubble of the chosen type into a free grid slot next to an existing bubble.
 * PreapareToSpawn runs only while the spawner is visible. If the shared StartPoints list is empty,
 * it fills it with bubbles near the HatherCollider object, then calls Spawn from a random one.
 * Spawn tries random neighbour offsets and wanders across the grid until it finds an empty,
 * unreserved slot. It then reserves that slot and flies a new bubble there from the spawner. Wait
 * ends the flight after 0.75 s, and OnDestroy updates a shared spawner count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObstacleSpawn : MonoBehaviour {
	GamePlaySoundCintroller _sound;
	public Texture2D close;
	public Texture2D open;
	public MeshRenderer face;
	private GameObject _grid;
	public GameObject[] bubble;
	private LevelGridLoader _levelGrid;
	public Collider[] tmp;
	private bool slerpBubble=false;
	private GameObject newBubble;
	private Vector3 target;
	public int type;
	public LevelControl _levelControl;
	public GameObject SpawnPlane;
	public bool isActive=true;
	private GameObject[] neightbors=new GameObject[5];
	private Vector3[] neightborsOfCollider=new Vector3[5];
	private int tryCounter=70;
	/// <summary>
	/// Static lists shared by every spawner, so spawners see each other's reserved slots and start
	/// points.
	/// </summary>
	public static List<Vector3> reservdSlots=new List<Vector3>();
	public static List<GameObject> StartPoints=new List<GameObject>();
	// Use this for initialization
	void Start () {
		SpawnPlane=GameObject.Find("HatherCollider");
		_levelControl=GameObject.Find("-MainComponents").GetComponent<LevelControl>();
		_levelGrid=GameObject.Find("-MainComponents").GetComponent<LevelGridLoader>();
		_grid=GameObject.Find("-BulletsLayout");
		_sound=GameObject.Find("-Sounds").GetComponent<GamePlaySoundCintroller>();
	}
	
	// Update is called once per frame
	void Update () {
		if(slerpBubble){
			newBubble.transform.position=Vector3.Slerp(newBubble.transform.position, target, Time.fixedDeltaTime*8);
			PlayerControler.freezeShoot=true;
			_levelControl.StopActualScroll();
		}
	}


	public void PreapareToSpawn(){
		if(renderer.isVisible){
			// Retry budget for this pass: each occupied neighbour costs one try, and a success
			// sets it to 0.
			tryCounter=60;
			if(StartPoints.Count==0){
			tmp=Physics.OverlapSphere(SpawnPlane.transform.position,3.0f);
			foreach (Collider _col in tmp) {
				if(_col.tag=="bubble"){
					StartPoints.Add(_col.gameObject);
				}
			}
			}

			if(StartPoints.Count>0){
				// Integer Random.Range excludes its maximum, so any index from 0 to Count-1 can be
				// picked.
				Spawn(StartPoints[Random.Range(0, StartPoints.Count)].transform.position);
			}else{
				Spawn(transform.position);
			}
		}
	}


	IEnumerator Wait(){
		newBubble.transform.parent=_grid.transform;
		yield return new WaitForSeconds(0.75F);
		PlayerControler.freezeShoot=true;
		slerpBubble=false;
		newBubble.transform.position=target;
		newBubble.collider.enabled=true;
		newBubble.transform.parent=_grid.transform;
		face.material.mainTexture=close;
		PlayerControler.freezeShoot=false;

		// If more than one collider overlaps the landing point, the new bubble is destroyed.
		if(Physics.OverlapSphere(newBubble.transform.position, 0.01f).Length>1){
			Destroy(newBubble);
		}
	}

	void OnDestroy(){
		PlayerControler.freezeShoot=false;
		renderer.enabled=true;

		// Shared count of live spawners; when it reaches zero the HUD helpers get DisableHAther.
		LevelGridLoader.STATISTIC_HATHER--;
		if(LevelGridLoader.STATISTIC_HATHER<=0){
		GameObject.Find("RightHudParent/LeftHud/Helpers").GetComponent<HellpersController>().DisableHAther();
		}
	}
	
	public void Spawn(Vector3 pos){
		if (transform.position.y<0 && isActive) {

			// A point covered by something other than a bubble restarts the search from a start
			// point or the spawner itself.
			if(Physics.OverlapSphere(pos,0.15f).Length>0){
				tmp=Physics.OverlapSphere(pos, 0.15f);
				if(tmp[0].gameObject.tag!="bubble"){
					if(StartPoints.Count>0){
						Spawn(StartPoints[Random.Range(0, StartPoints.Count)].transform.position);
					}else{
						Spawn(transform.position);
					}
					return;
				}
			}


			if(tryCounter>0){

				// Five of the six hex neighbours; the right-hand one (+0.5, 0) is never tried.
				neightborsOfCollider [0] = new Vector3 (pos.x +0.25f, pos.y - 0.45f, pos.z);
				neightborsOfCollider [1] = new Vector3 (pos.x - 0.25f, pos.y - 0.45f, pos.z);
				neightborsOfCollider [2] = new Vector3 (pos.x - 0.5f, pos.y, pos.z);
				neightborsOfCollider [3] = new Vector3 (pos.x - 0.25f, pos.y + 0.45f, pos.z);
				neightborsOfCollider [4] = new Vector3 (pos.x + 0.25f, pos.y + 0.45f, pos.z);

				int i = UnityEngine.Random.Range (0, 5);
				// Empty within 0.25 means a free slot; example: from (1, -2), index 2 tests (0.5,
				// -2).
				if (Physics.OverlapSphere (neightborsOfCollider [i], 0.25f).Length==0) {

					// A reserved point within 0.25 of the candidate restarts the search without
					// spending a try.
					foreach (Vector3 element in reservdSlots) {
						if(Vector3.Distance(element, neightborsOfCollider[i])<0.25f){
							if(StartPoints.Count>0){
								Spawn(StartPoints[Random.Range(0, StartPoints.Count)].transform.position);
							}else{
								Spawn(transform.position);
							}
							return;
						}
					}

					reservdSlots.Add(neightborsOfCollider[i]);
					// Created 0.5 units along -z from the spawner, with collider off and
					// kinematic, so it neither hits anything nor falls during the flight.
					newBubble = Instantiate (bubble[type], transform.position+new Vector3(0,0,-0.5f), transform.rotation) as GameObject;



					_sound.PlaySpawnerSound();
					_sound.PlaySpawnBubbleSound();

					_levelControl.StopActualScroll();
					newBubble.GetComponent<DropTest> ().toDelete = true;
					newBubble.collider.enabled=false;
					newBubble.rigidbody.isKinematic = true;
			
					Destroy (newBubble.GetComponent<AttractionControl> ());

					// Zero makes any further Spawn call in this pass only unfreeze shooting.
					tryCounter=0;
					slerpBubble=true;
					StartCoroutine (Wait ());
					target = neightborsOfCollider [i];
					face.material.mainTexture = open;
					PlayerControler.freezeShoot = true;

				} else {
					// Occupied: spend a try and continue the search from that neighbour, moving
					// outwards across the grid.
					tryCounter--;
					Spawn(neightborsOfCollider [i]);

				}

			}else{PlayerControler.freezeShoot=false;}
		}
	}


}
