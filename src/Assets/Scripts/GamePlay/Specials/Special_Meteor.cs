/*
 * Meteor special: as a trigger it destroys each bubble it passes through, crediting main bubbles.
 * On its first bubble hit it spawns fire, and 0.18 s later it starts waitAndDisable. Hitting
 * wall_collider hides it, spawns fire and starts waitAndDisable at once. waitAndDisable freezes
 * shooting for 0.7 s, schedules destruction and runs the obstacle, bomb and drop checks.
 */
using UnityEngine;
using System.Collections;


public class Special_Meteor : MonoBehaviour
{
	public GameObject FxFire;
	public GameObject FxSlot;
	
	
	private bool canInstantie = true;
	
	private PlayerControler _playerControler;
	

	private LevelControl _levelControl;
	private GamePlaySoundCintroller _soundController;
	
	private GamePlayUserData _useData;
	
	void Start()
	{
		this._levelControl = GameObject.Find("-MainComponents").GetComponent<LevelControl>();
		this._soundController = GameObject.Find("-Sounds").GetComponent<GamePlaySoundCintroller>();
		this._useData = GameObject.Find("-MainComponents").GetComponent<GamePlayUserData>();
		this._playerControler = GameObject.Find("-Player_Prefab").GetComponent<PlayerControler>();
		
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "bubble")
		{
			PlayerControler.WAIT_FOR_DROPTEST = false;
			
			this._soundController.PlayMeteorSound();
			
			
			// Only the first bubble spawns fire; later bubbles are still destroyed, and the sound
			// plays on every bubble hit.
			if(canInstantie)
			{
				Instantiate(FxFire,transform.position,transform.rotation);
				canInstantie = false;
				StartCoroutine( PreapareFx() );
			}
			
			
			
				
			// Top-row bubbles are counted before DestroyMyself removes them.
			if(other.gameObject.GetComponent<DropTest>().isMain)
			{
				this._useData.IncreaseTopBubbles();
			}
			
			other.gameObject.GetComponent<DropTest>().DestroyMyself();
			
			
		}
		else if( other.name == "wall_collider" )
		{
			PlayerControler.WAIT_FOR_DROPTEST = false;
			
			this._soundController.PlayMeteorSound();
			
			StartCoroutine(waitAndDisable());
			Instantiate(FxFire,transform.position,transform.rotation);
			renderer.enabled = false;
			
			PlayerControler.freezeShoot = false;
			
			StartCoroutine(wait());
		}
		
		
		
	}

	
	IEnumerator PreapareFx()
	{
		yield return new WaitForSeconds( 0.18f );
		
		
		StartCoroutine(waitAndDisable());

	}
	
	/// <summary>
	/// Turns off the collider 3.1 s after a wall hit.
	/// </summary>
	IEnumerator wait()
	{
		yield return new  WaitForSeconds(3.1f);
		
		gameObject.collider.enabled = false;
		
	}
	
	IEnumerator waitAndDisable()
	{
		PlayerControler.freezeShoot = true;
		yield return new  WaitForSeconds(0.7f); 
		PlayerControler.freezeShoot = false;
		// Destruction is delayed by 0.02 s, so the level checks below still run in this call.
		Destroy(gameObject, 0.02f);
		
		this._levelControl.SpecialObstacleTest();
		this._playerControler.CheckBombObstacles();
		this._levelControl.DropBubblesImmediately();
	}
	
}
