/*
 * A clickable paid action that costs 8 cash. With too little cash it opens the buy-cash popup.
 * Otherwise it deducts the price, announces the change with a CashEvent, sends the amount through
 * UserCurrencyRemote, and turns every spawn bubble in the scene into a plain bubble of the same
 * colour.
 */
using UnityEngine;
public class Unhatch :BaseBehaviour
{
	
	private UserModel _userModel;
	private PopupManager _popupManager;
	private EventManager _eventManager;
	private UserCurrencyRemote _userRemote;
	private GameObject[] _allBubbles;
	private Material _stone;
	
	private int price = 8;
	
	private void Start()
	{
		_stone = Resources.Load("Graphics/Low/GamePlay/Bubbles/Materials/-stone") as Material;
	}
	
	/// <summary>
	/// The references set here are used by OnMouseDown, so Init must run before the first click.
	/// </summary>
	protected override void Init()
	{
		_userModel = _mainController.GetModel("User") as UserModel;
		_popupManager = _mainObject.GetComponent<PopupManager>();
		_eventManager = _mainObject.GetComponent<EventManager>();
		_userRemote = GetComponent<UserCurrencyRemote>();
	}
	
	void OnMouseDown()
	{	
		// Cash equal to the price is enough: 8 passes, while 7 opens the popup.
		if (price > _userModel.Cash) 
		{
			GameObject popup = _popupManager.CreatePopup("BuyCash_popup");
			_popupManager.ShowPopup(popup);
		}
		else
		{
			_userModel.Cash -= price; 			
			_eventManager.DispatchEvent(new CashEvent(-price));
			// The remote call receives the positive price, while the event carries the negative
			// change.
			_userRemote.cash = price;
			_userRemote.Execute();
			
			_allBubbles = GameObject.FindGameObjectsWithTag("bubble");
			
			foreach (GameObject gm in _allBubbles) 
			{
				
				// Bubbles match only by exact clone name. Each converted one is renamed, loses
				// ObstacleSpawn and its "moutch" child is destroyed. If that child is missing,
				// Find returns null and .gameObject throws.
				if(gm.name == "SpawnBubbleOrange(Clone)")
				{
					gm.name = "OrangeBubble(Clone)";
					Destroy(gm.GetComponent<ObstacleSpawn>());
					Destroy(gm.transform.Find("moutch").gameObject);
				}
				else if(gm.name == "SpawnBubbleRed(Clone)")
				{
					gm.name = "RedBubble(Clone)";
					Destroy(gm.GetComponent<ObstacleSpawn>());
					Destroy(gm.transform.Find("moutch").gameObject);
				}
				else if(gm.name == "SpawnBubbleGreen(Clone)")
				{
					gm.name = "GreenBubble(Clone)";
					Destroy(gm.GetComponent<ObstacleSpawn>());
					Destroy(gm.transform.Find("moutch").gameObject);
				}
				else if(gm.name == "SpawnBubbleBlue(Clone)")
				{
					gm.name = "BlueBubble(Clone)";
					Destroy(gm.GetComponent<ObstacleSpawn>());
					Destroy(gm.transform.Find("moutch").gameObject);
				}
				else if(gm.name == "SpawnBubbleYelow(Clone)")
				{
					gm.name = "YelowBubble(Clone)";
					Destroy(gm.GetComponent<ObstacleSpawn>());
					Destroy(gm.transform.Find("moutch").gameObject);
				}
				else if(gm.name == "SpawnBubbleLight(Clone)")
				{
					gm.name = "lightblue(Clone)";
					Destroy(gm.GetComponent<ObstacleSpawn>());
					Destroy(gm.transform.Find("moutch").gameObject);
				}
			}	
		}
	}	
}
