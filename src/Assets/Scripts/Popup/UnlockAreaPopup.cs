using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Unlocks a map area with social value or cash. Start loads the area's config, image and texts,
/// checks the Facebook session and calls CheckActualStatus. That check unlocks the area at once
/// when the user's social value covers its price; otherwise it shows the missing part as disabled
/// invite slots and prices them in cash. The player can buy all missing slots with cash, or buy one
/// slot, which adds social value and replaces this popup with a fresh copy that recomputes the
/// slots.
/// </summary>
public class UnlockAreaPopup : BaseBehaviour {
	
	public GameObject UnlockAreaPopupPrefab;
	
	private PopupManager _popupManager;
    private UserModel _userModel;
    public GameModel _gameModel;
	
	protected EventManager _eventManager;
    private ConfigModel _configModel;
	private AreaData _actualArea;
	private BuyAreaRemote _areaRemote;
	private PurchaseValueRemote _purchaseRemote;
	
	public GameObject exitBtn;
	public GameObject buyAllBtn;
	public MapSetup _mapSetup;
	
	public TextMesh _description;
	public TextMesh _title;
	public TextMesh _priceText;
	public MeshRenderer _areaImage;
	
	public GameObject[] _invite_Slots;
	
	public Material disabledMaterial;
	public Material disabledMaterialPlus;
	
	public int level;
	private int unlockPrice;
	private bool isFacebook = true;
	
	public List<string> FriendsID_List = new List<string>();
	
	public Collider lockCollider;
	public int currentArea = 2;
	
	private void Start() {
       
		 _popupManager = _mainObject.GetComponent<PopupManager>();
		_areaRemote = GetComponent<BuyAreaRemote>();
		_purchaseRemote = GetComponent<PurchaseValueRemote>();
		
		_userModel = _mainController.GetModel("User") as UserModel;
        _gameModel = _mainController.GetModel("Game") as GameModel;
        _eventManager = _mainObject.GetComponent<EventManager>();
        _configModel = _mainController.GetModel("Config") as ConfigModel;
		
		// Config, image and description use a zero-based index, while currentArea counts from one:
		// currentArea 2 uses index 1, "UnlockAreas/1" and "info_obstacle_1".
		_actualArea = _configModel.GetArea(currentArea-1);
        level = _userModel.CurrentLevel;
		
		Button exitButton = exitBtn.GetComponent<Button>();
		exitButton.onTapEnd += close;
		
		Button buyAllButton = buyAllBtn.GetComponent<Button>();
		buyAllButton.onTapEnd += BuyAndUnlock;
		
		//area Image changing
		_areaImage.material.mainTexture = Resources.Load("Graphics/Universal/UnlockAreas/"+(currentArea-1), typeof(Texture2D)) as Texture2D;
		
		// texts excange
		_description.text = _gameModel.GetText("info_obstacle_"+(currentArea-1));
		_title.text = _gameModel.GetText("label_unlockArea");
		
		CheckIfFacebook();
		if (isFacebook) CreateFriendsList();
		CheckActualStatus();
    }
	
	public bool IsFacebookConnection() {

       return isFacebook;
	}
	
	public void CheckActualStatus() { //checking if we should still invite 
		
		int price = _actualArea.value;
		int currentValue = _userModel.SocialValue;
		
		if((price-currentValue)<=0)
		{
			_mapSetup.Unlock(currentArea);
			Destroy(gameObject);
			
		} else {
			// Each disabled slot stands for 100 missing social value, rounded down, and costs 5
			// cash. Price 500 and value 200 leave 300 missing, which gives 3 slots and 15 cash;
			// 250 missing gives 2 slots and 10 cash.
			int notAvaiableSlots = (price-currentValue) / 100;
			Debug.Log("to unlock "+price+"   currentValue :" +currentValue);
			
			// Every slot is reset to enabled first, so slots disabled by an earlier check do not
			// stay disabled.
			foreach (GameObject _slot in _invite_Slots) {
				_slot.transform.FindChild("_image_disabled").gameObject.SetActive(false);
				_slot.transform.FindChild("_image_enabled").gameObject.SetActive(true);
			}
			
			// Disabled slots are taken from the end of the array: with 5 slots and 3 missing,
			// indices 2 to 4 are disabled.
			for (int x=_invite_Slots.Length-notAvaiableSlots; x<_invite_Slots.Length; x++) {
				_invite_Slots[x].transform.FindChild("_image_disabled").gameObject.SetActive(true);
				_invite_Slots[x].transform.FindChild("_image_enabled").gameObject.SetActive(false);
			}	
			unlockPrice = notAvaiableSlots*5;
			_priceText.text =  _gameModel.GetText("btn_buyNow") + "   " + unlockPrice;
		}
	}
	
	public void CheckIfFacebook() {
		
	//checkfacebook active
		if (!FacebookAndroid.isSessionValid()) { 
            // isFacebook starts true and is only ever cleared here.
            isFacebook = false;
        }
		//change pictures if nonFB
		foreach (GameObject _slot in _invite_Slots) {
			
			if (!isFacebook) {
				// Without a session, each slot's invite and plus images switch to the disabled
				// materials.
				_slot.transform.FindChild("_image_disabled/_invite").gameObject.renderer.material = disabledMaterial;
				_slot.transform.FindChild("_image_disabled/_invite/_plus").gameObject.renderer.material = disabledMaterialPlus;
			}
		}
	}
	
	
	private void CreateFriendsList() {		// Random list
		foreach (RandomFriend friend in _gameModel.RandomFriends) {
			FriendsID_List.Add(friend.id);
		}
	}
	
	// buy and unlock
	public void BuyAndUnlock(GameObject button) {
		
		// Turning off the tapped button's collider blocks repeated taps during this purchase.
		button.collider.enabled = false;
		
		// Recomputed so that unlockPrice matches the current social value. If that value already
		// covers the price, the area unlocks and this popup is queued for destruction.
		CheckActualStatus();
		
		if (_userModel.Cash < unlockPrice) {
			_popupManager.Reset();
            GameObject popup = _popupManager.CreatePopup("BuyCash_popup");
			_popupManager.ShowPopup(popup);
			close(exitBtn);
		} else {
			
			
			// Cash is deducted locally; then the area purchase is sent with this area id and the
			// map is unlocked right after Execute returns.
			_userModel.Cash -= unlockPrice;
			
			_areaRemote.areaId = currentArea;
			_areaRemote.Execute();
			UnlockArea(true);
         
		}
	}
		
	public void UnlockArea(bool _value) {
		
		_mapSetup.Unlock(currentArea);
		close(exitBtn);
		
	}
	
	//**** UNLOCK SINGLE SLOT - GEMS
	public void BuySingleSlot() {
		
		// A single slot costs 5 cash, the same per-slot rate that CheckActualStatus uses.
		if (_userModel.Cash < 5) {
			_popupManager.Reset();
            GameObject popup = _popupManager.CreatePopup("BuyCash_popup");
			_popupManager.ShowPopup(popup);
			close(exitBtn);
		} else {
			_userModel.Cash -= 5;
			_purchaseRemote.Execute();
			PurchaseUpdateAction(true);
			// Unity destroys objects at the end of the frame, so this still runs after
			// PurchaseUpdateAction has queued this popup's destruction.
			DisablePopUp();
		}
			
	}
	

	public void PurchaseUpdateAction(bool _value) {
		
		if (_value) {
			// 100 social value equals one slot in CheckActualStatus.
			_userModel.SocialValue += 100;
	
			//Recreate Onjects
			
		   GameObject popup = Instantiate(_mapSetup.unlockAreaPopup, transform.position, transform.rotation) as GameObject;
			// The replacement gets the same area and MapSetup and recomputes its slots in its own
			// Start; this popup is then destroyed.
			popup.transform.parent = UnityEngine.Camera.mainCamera.transform;
			popup.GetComponent<UnlockAreaPopup>().currentArea = currentArea;
			popup.GetComponent<UnlockAreaPopup>()._mapSetup = _mapSetup;
			
			Destroy(gameObject);
		}
	}
	
	public void close(GameObject button) {
		// Passing exitBtn only destroys this popup; any other object relaunches the game through
		// ReInitGame and resets the popups. The purchase paths pass exitBtn.
		if(button == exitBtn)
		{
			Destroy(gameObject);
		}
		else
		{
			_mainObject.AddComponent<ReInitGame>().Launch();
            _popupManager.Reset();
		}
        
	}
	
	public void CreateConnectToFacebookPopup() {
		_popupManager.Reset();
        GameObject lPopup = _popupManager.CreatePopup("Facebook_Connection_popup");
		lPopup.AddComponent<PopupData>().data = false;
		_popupManager.ShowPopup(lPopup);
		// Destruction is delayed by 0.1 seconds.
		Destroy(gameObject, 0.1f);
	}

	public void DisablePopUp() {
		
		lockCollider.enabled = true;
	}
	
}
