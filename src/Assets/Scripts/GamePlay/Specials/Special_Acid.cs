/*
 * Acid special bubble. When AcidBubble is called with the bubble or layout top it hit, it knocks
 * that object off the grid. Unless the hit object was a spawner or a lock, it also drops the six
 * hex neighbours around the acid's own position, found with small overlap spheres. Dropped bubbles
 * are made physical, pushed upward with a random force, marked for deletion in DropTest and given
 * an acid effect. Nests among them are destroyed, and a nest found next to a dropped bubble starts
 * the player's nest routine. canInstantie limits the effect to one run, after which
 * WaitForDropTest blocks shooting for about half a second, has LevelControl drop loose bubbles and
 * destroys the acid.
 */
using UnityEngine;
using System.Collections;

public class Special_Acid : MonoBehaviour
{
	public GameObject Slot;
	private Collider hitedCollider;
	public GameObject acidDropFx;

	/// <summary>
	/// Six hex-grid neighbour offsets: ±0.5 on x in the same row, and ±0.25 on x with ±0.45 on y
	/// for the rows above and below.
	/// </summary>
	private Vector3[] neightborsOfCollider = new Vector3[6];	
	private Collider[] tmp;
	private GameObject tester;
	
	private Vector3 testPoint;
	
	private bool canInstantie = true;
	private PlayerControler _player;
	private bool _spiderAround = false;
	private GameObject _nestObject = null;
	
	private GamePlaySoundCintroller _sound;
	
	private LevelControl  _lvl;
	
	/// <summary>
	/// Probes the six neighbours of a point and records the first nest found in _nestObject. Only
	/// the first collider returned by each sphere is tested.
	/// </summary>
	private bool LookForNest(Vector3 testPoint)
	{
		Vector3[] _points = new Vector3[6];
		
		_points[0] = new Vector3(testPoint.x + 0.5f,testPoint.y,testPoint.z);
		_points[1] = new Vector3(testPoint.x - 0.5f,testPoint.y,testPoint.z);
		_points[2] = new Vector3(testPoint.x + 0.25f,testPoint.y + 0.45f, testPoint.z);
		_points[3] = new Vector3(testPoint.x + 0.25f,testPoint.y - 0.45f, testPoint.z);
		_points[4] = new Vector3(testPoint.x - 0.25f,testPoint.y + 0.45f, testPoint.z);
		_points[5] = new Vector3(testPoint.x - 0.25f,testPoint.y - 0.45f, testPoint.z);
		
		foreach( Vector3 point in _points)
		{
			
			Collider[] c = Physics.OverlapSphere(point, 0.25F);    
			if(c.Length > 0)
			{
				if(c[0].gameObject.name == "nest" ||c[0].gameObject.name == "nest1" )
				{
					_nestObject = c[0].gameObject;
					return true;
				}
			}
		}
		
		return false;
	}
	
	private void DropNeightbors( Vector3 tester )
	{
		neightborsOfCollider[0] = new Vector3(tester.x + 0.5f,tester.y,tester.z);
		neightborsOfCollider[1] = new Vector3(tester.x - 0.5f,tester.y,tester.z);
		neightborsOfCollider[2] = new Vector3(tester.x + 0.25f,tester.y + 0.45f, tester.z);
		neightborsOfCollider[3] = new Vector3(tester.x + 0.25f,tester.y - 0.45f, tester.z);
		neightborsOfCollider[4] = new Vector3(tester.x - 0.25f,tester.y + 0.45f, tester.z);
		neightborsOfCollider[5] = new Vector3(tester.x - 0.25f,tester.y - 0.45f, tester.z);
		
		
		foreach( Vector3 v in neightborsOfCollider)
		{
			// Each 0.25 sphere sits half a neighbour spacing from the centre, so it is meant to
			// catch the single bubble in that slot; only tmp[0] is used.
			this.tmp = Physics.OverlapSphere(v, 0.25F);    
			if(tmp.Length > 0)
			{
				// Nests are destroyed here before the bubble filter below.
				if(tmp[0].name == "nest" || tmp[0].name == "nest1")
				{
					Destroy(tmp[0].gameObject);
					
				}
				
				// Stone and "xxx" materials and locked bubbles are left in place.
				if( tmp[0].gameObject.tag == "bubble" 
					&& tmp[0].gameObject.renderer.material.name != "-stone (Instance)" 
					&& tmp[0].gameObject.renderer.material.name != "xxx"
					&& tmp[0].gameObject.GetComponent<ObstacleLock>() == null
					)
				{
					if(tmp[0].name != "nest" &&  tmp[0].name != "nest1"  && tmp[0].gameObject.renderer.material.name != "-stone (Instance)" && tmp[0].gameObject.renderer.material.name != "xxx")
					{
						GameObject tmpFx = (GameObject)Instantiate(acidDropFx, tmp[0].transform.position +  new Vector3(0,0,-0.2f), tmp[0].transform.rotation);
						tmpFx.transform.parent = tmp[0].transform;
					}
					
					// Once a nest has been found, later bubbles in this pass skip the lookup, so
					// _spiderAround stays true.
					if(_spiderAround == false)
					{
						_spiderAround =  LookForNest( tmp[0].transform.position );
					}
					
					// Bubbles flagged isMain are reported through IncreaseTopBubbles before they
					// leave the grid.
					if(tmp[0].gameObject.GetComponent<DropTest>().isMain)
					{
						GameObject.Find("-MainComponents").SendMessage("IncreaseTopBubbles");
					}
					
					ObstacleSpawn spawn;
					if((spawn = tmp[0].gameObject.GetComponent<ObstacleSpawn>()) != null)
					{
						spawn.isActive = false;
					}
					
					if(tmp[0].gameObject.GetComponent<ObstacleBomb>() != null)
					{
						tmp[0].gameObject.GetComponent<ObstacleBomb>().isActive = false;
					}
					
					// isChecked and toDelete mark the bubble for DropTest, and the collider is
					// turned off so later overlap probes and hits ignore it until WaitForDropText
					// turns it back on.
					tmp[0].gameObject.GetComponent<DropTest>().toDelete = true;
					tmp[0].gameObject.GetComponent<DropTest>().isChecked = true;
					tmp[0].gameObject.collider.enabled = false;
					tmp[0].gameObject.layer = 10;
					tmp[0].gameObject.rigidbody.isKinematic = false;
					tmp[0].gameObject.rigidbody.useGravity = true;
					tmp[0].gameObject.rigidbody.drag = 0.95f;
					tmp[0].transform.position = new Vector3(tmp[0].transform.position.x,tmp[0].transform.position.y,tmp[0].transform.position.z - 0.1f);
					// The force is scaled by the frame time; for example, at 0.02 s the upward
					// part is 2200–3500 × 0.02, which gives 44–70.
					tmp[0].gameObject.rigidbody.AddForce( new  Vector3( Random.Range(-2000,2000), Random.Range(2200, 3500),0) * Time.deltaTime);
					tmp[0].gameObject.layer = 2;
					tmp[0].gameObject.transform.parent = null;
					
					// Each dropped bubble gets its own delayed step, which re-enables its collider
					// after 0.04 s.
					StartCoroutine( WaitForDropText(tmp[0].gameObject.collider) );
					
				}
			}
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		// Looks up "-Player_Prefab", "-MainComponents" and "-Sounds" by name, so they must exist
		// before any hit.
		this._player = GameObject.Find("-Player_Prefab").GetComponent<PlayerControler>();
		this._lvl = GameObject.Find("-MainComponents").GetComponent<LevelControl>();
		
		this._sound = GameObject.Find("-Sounds").GetComponent<GamePlaySoundCintroller>();
	}
	
	public void AcidBubble(GameObject other)
	{
		if(other.gameObject.tag == "bubble" || other.gameObject.tag == "TopOfLayout")
		{
			// canInstantie makes a second call do nothing.
			if(canInstantie)
			{
				if(other.gameObject.GetComponent<ObstacleBomb>() != null)
				{
					other.gameObject.GetComponent<ObstacleBomb>().isActive = false;
				}
				
				
				
				if(other.gameObject.name == "nest" || other.gameObject.name == "nest1")
				{
					Destroy(other.gameObject, 0.2f);
				}
				
				tester = this.gameObject;
				
				// The acid's own collider is turned off at once so no further contacts arrive.
				this.gameObject.collider.enabled = false;
				
				ObstacleLock lockO;
				ObstacleSpawn spawn;
				
				// A spawner is only deactivated, and no neighbours are dropped around it.
				if((spawn = other.gameObject.GetComponent<ObstacleSpawn>()) != null)
				{
					spawn.isActive = false;
				}
				
				
				else if((lockO = other.gameObject.GetComponent<ObstacleLock>()) != null)
				{
					// A lock frees its neighbours and falls. The acid's DropTest then checks for
					// detached bubbles, and the level drops them straight away.
					lockO.UnlockNeightbors();
					
					other.gameObject.collider.enabled = false;
					other.gameObject.rigidbody.useGravity = true;
					other.gameObject.layer = 2;
					other.gameObject.rigidbody.isKinematic = false;
					other.gameObject.rigidbody.drag = 0.9f;
					other.gameObject.transform.parent = null;
					other.gameObject.transform.position = new Vector3(other.gameObject.transform.position.x,other.gameObject.transform.position.y,other.gameObject.transform.position.z - 0.1f);
					other.gameObject.gameObject.rigidbody.AddForce( new  Vector3( Random.Range(-2000,2000), Random.Range(2200, 3500),0) * Time.deltaTime);
					
					this.gameObject.GetComponent<DropTest>().TestNeightborsDrop();
					
					this._lvl.DropBubblesImmediately();
				}
				else
				{
					// Neighbours are taken around the acid's position, not the hit object's.
					this.DropNeightbors( this.gameObject.transform.position );
				}
				
				canInstantie = false;
				
				this.renderer.enabled = false;
				
				// The layout top and stone or "xxx" bubbles are not detached.
				if( other.gameObject != null && other.gameObject.tag != "TopOfLayout" && other.gameObject.renderer.material.name != "-stone (Instance)" && other.gameObject.renderer.material.name != "xxx")
				{
					hitedCollider = other.gameObject.collider;
					hitedCollider.enabled = false;
					other.gameObject.layer = 10;
					other.gameObject.rigidbody.isKinematic = false;
					other.gameObject.rigidbody.useGravity = true;
					other.gameObject.rigidbody.drag = 0.9f;
					
					other.transform.position = new Vector3(other.transform.position.x,other.transform.position.y,other.transform.position.z - 0.1f);
					other.gameObject.rigidbody.AddForce( new  Vector3( Random.Range(-2000,2000), Random.Range(2200, 3500),0) * Time.deltaTime);
					other.gameObject.layer = 2;
					other.gameObject.transform.parent = null;
				}
				if(other.gameObject.renderer.material.name != "-stone (Instance)" && other.gameObject.renderer.material.name != "xxx")
				{
					GameObject tmpFx = (GameObject)Instantiate(acidDropFx, other.gameObject.transform.position +  new Vector3(0,0,-0.2f), other.gameObject.transform.rotation);
					tmpFx.transform.parent = other.gameObject.transform;
				}
				// The hit object is expected to carry a DropTest, whatever its tag.
				other.gameObject.GetComponent<DropTest>().toDelete = true;
				
				
				StartCoroutine( WaitForDropTest() );
			}
		}
	}
	
	/// <summary>
	/// Sequence: sound and bomb check, then shooting is frozen; the collider goes off after 0.1 s;
	/// after 0.4 s more, loose bubbles drop and shooting resumes; the acid is destroyed 0.2 s
	/// later.
	/// </summary>
	IEnumerator WaitForDropTest()
	{
		this._sound.PlayAcidSound();
		
		this._player.CheckBombObstacles();
		PlayerControler.freezeShoot = true;
		yield return new WaitForSeconds(0.1f);
		
		gameObject.collider.enabled = false;
		
		yield return new  WaitForSeconds(0.4f); 
		this._lvl.DropBubblesImmediately();
		PlayerControler.freezeShoot = false;
		Destroy (gameObject, 0.2f);
	}
	
	/// <summary>
	/// Each pending coroutine reads _spiderAround after its delay, so every bubble dropped in a
	/// pass where a nest was found calls RunNestCorutine.
	/// </summary>
	IEnumerator WaitForDropText(Collider hitedCollider)
	{
		yield return new WaitForSeconds( 0.04f );
		
		if(_spiderAround)
		{
			_player.RunNestCorutine( _nestObject );
		}
		
		if(hitedCollider)
		{
			hitedCollider.enabled = true;
		}
	}
}
