/*
 * Base class for the store purchase popups. Init gathers the managers and models, wires the buy
 * and close buttons, then calls initLangs, initOffers and setOffers in that order; subclasses
 * override these to set titles and fill slots, and also override buy and the transaction handlers.
 * The selected slot is kept in _currentSlot, and its name "slot_N" gives _currentOfferId N-1,
 * which picks the product to buy.
 */
using UnityEngine;

public class BuyPopup : BaseBehaviour {
	protected PopupManager _popupManager;
	protected EventManager _eventManager;
	protected GameModel _gameModel;
	protected UserModel _userModel;
	protected ConfigModel _configModel;
	protected StoreConfigData _storeConfig;
	protected SpinnerLoader _loader;
	protected int _currentOfferId;
	
	public int offerNumber=5;
	/// <summary>
	/// Must reference one of the slot children before Init runs, because initOffers parses its name
	/// and compares slots against it.
	/// </summary>
	public GameObject _currentSlot;

	protected override void Init(){
		_popupManager = _mainObject.GetComponent<PopupManager>() as PopupManager;
		_eventManager = _mainObject.GetComponent<EventManager>() as EventManager;
		_gameModel = (_mainController as BubbleAgeManager).GetModel("Game") as GameModel;
		_userModel = (_mainController as BubbleAgeManager).GetModel("User") as UserModel;
		_configModel = (_mainController as BubbleAgeManager).GetModel("Config") as ConfigModel;
		_storeConfig = ((_mainController as BubbleAgeManager).GetModel("Config") as ConfigModel).storeConfig;
		_loader = gameObject.GetComponent<SpinnerLoader>();
		_loader.loaderText = _gameModel.GetText("info_purchasing");
		gameObject.transform.FindChild("buyBtn").gameObject.GetComponent<Button>().onTapEnd += buy;
		gameObject.transform.FindChild("closeBtn").gameObject.GetComponent<Button>().onTapEnd += close;			
		initLangs();
		initOffers();
		setOffers();
	}

	protected override void Clean(){
		_popupManager = null;
		_eventManager = null;
		_gameModel = null;
		_userModel = null;
		_configModel = null;
		_storeConfig = null;
		_loader = null;
	}

	protected virtual void initLangs(){}

	protected virtual void initOffers(){
		GameObject sl = null;
		for(int i=0;i<offerNumber;i++){
			sl = gameObject.transform.FindChild("slot_"+(i+1)).gameObject;
			sl.GetComponent<Button>().onTapEnd += updateSlot;
			if(sl == _currentSlot){
				sl.transform.Find("greenCheckmark").gameObject.SetActive(true);
			}else{
				sl.transform.Find("greenCheckmark").gameObject.SetActive(false);
			}
		}
		// "slot_3" splits into "slot" and "3", giving offer id 2.
		_currentOfferId = int.Parse(_currentSlot.name.Split('_')[1])-1;
	}
	
	protected virtual void setOffers(){}
		
	protected void close(GameObject button){
		_popupManager.HideLastPopup();
		// When the static flag is set, closing opens the NoBubbles popup; the flag is then cleared
		// so later closes don't open it again.
		if(BubbleConsts.SHOW_NO_BUBBLES_POPUP){
			GameObject popup = _popupManager.CreatePopup("NoBubbles_popup");
			_popupManager.ShowPopup(popup);
			BubbleConsts.SHOW_NO_BUBBLES_POPUP = false;
		}
	}
	
	protected virtual void buy(GameObject button){}
	protected virtual void transactionComplete(string productId){
		_loader.Hide();
	}
	protected virtual void transactionFail(string description){
		_loader.Hide();
	}
	protected virtual void updateSlot(GameObject button){
		// Tapping the slot that is already selected changes nothing. Otherwise the checkmark moves
		// from the old slot to the tapped one.
		if(_currentSlot == button){
			return;
		}
		button.transform.Find("greenCheckmark").gameObject.SetActive(true);
		_currentSlot.transform.Find("greenCheckmark").gameObject.SetActive(false);
		_currentSlot = button;
		//updating current offer
		_currentOfferId = int.Parse(_currentSlot.name.Split('_')[1])-1;
	}
}
