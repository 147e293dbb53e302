/*
 * Lava special: as a trigger it destroys each bubble it touches, crediting main bubbles to
 * GamePlayUserData. On its first contact with anything other than GamePlayArea, it plays the lava
 * sound, spawns fire and starts WaitForDestroy. That coroutine turns off the collider, waits 0.06
 * s, runs the level drop, special obstacle and bomb checks, and then destroys the lava.
 */
using UnityEngine;
using System.Collections;

public class Special_Lava : MonoBehaviour
{
	private bool wasHited = false;
	
	public GameObject FxFire;
	public GameObject FxSlot;
	private PlayerControler _playerController;
	private LevelControl _levelControl;
	private GamePlayUserData _userData;
	
	/// <summary>
	/// References are taken in Awake so they exist before any trigger fires.
	/// </summary>
	void Awake()
	{
		this._playerController = GameObject.Find("-Player_Prefab").GetComponent<PlayerControler>();
		this._levelControl = GameObject.Find("-MainComponents").GetComponent<LevelControl>();
		this._userData = GameObject.Find("-MainComponents").GetComponent<GamePlayUserData>();
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.name != "GamePlayArea")
		{
			// The lava's own object is excluded in case it carries the bubble tag.
			if(other.gameObject.tag == "bubble" && other.gameObject != gameObject)
			{
				PlayerControler.WAIT_FOR_DROPTEST = false;
				
				DropTest bubble =  other.gameObject.GetComponent<DropTest>();
				
				if(bubble.isMain)
				{
					this._userData.IncreaseTopBubbles();
				}
				
				bubble.DestroyMyself();
				
			}
			
			// wasHited makes the sound, fire and destroy sequence run once.
			if (wasHited  == false )
			{
				GameObject.Find("-Sounds").SendMessage("PlayLavaSound");
				
				StartCoroutine(WaitForDestroy());
				Instantiate(FxFire,gameObject.transform.position,gameObject.transform.rotation);
				
				wasHited = true;
			}
		}
	}
	
	
	IEnumerator WaitForDestroy()
	{
		PlayerControler.WAIT_FOR_DROPTEST = false;
		
		gameObject.collider.enabled = false;
		yield return new  WaitForSeconds(0.06f);
		
		this._levelControl.DropBubblesImmediately();
		PlayerControler.freezeShoot = false;
		this._levelControl.SpecialObstacleTest();
		this._playerController.CheckBombObstacles();
		
		// The drop runs a second time after the obstacle and bomb checks, so bubbles they loosen
		// also fall.
		this._levelControl.DropBubblesImmediately();
		
		Destroy(gameObject);
	}
}
