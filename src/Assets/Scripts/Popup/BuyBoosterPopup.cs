/*
 * Offers one permanent booster for purchase, named in a Hashtable passed through PopupData with
 * "booster" and "bought" entries. Start fills the icon, price and texts from the GameModel item
 * data and the language table, and wires the buy button only when the booster is not already
 * owned. Buying checks cash locally, then runs a PurchasePowerUpRemote command while the spinner
 * is shown. On success, transactionComplete marks the item owned, deducts the price and dispatches
 * the cash and booster events.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Buy booster popup.
/// Pay for power up
/// </summary>
public class BuyBoosterPopup : BaseBehaviour {
	private PopupManager _popupManager;
	private EventManager _eventManager;
	private GameModel _gameModel;
	private UserModel _userModel;
	private ItemData _boosterData;
	/// <summary>
	/// Spinner shown while the remote purchase runs; transactionComplete hides it whether or not
	/// the purchase succeeded.
	/// </summary>
	private SpinnerLoader _loader;
	
	
	protected override void Init(){
		_popupManager = _mainObject.GetComponent<PopupManager>() as PopupManager;
		_eventManager = _mainObject.GetComponent<EventManager>() as EventManager;
		_gameModel = (_mainController as BubbleAgeManager).GetModel("Game") as GameModel;
		_userModel = (_mainController as BubbleAgeManager).GetModel("User") as UserModel;
		_loader = gameObject.GetComponent<SpinnerLoader>();
	}

	protected override void Clean(){
		_popupManager = null;
		_eventManager = null;
		_gameModel = null;
		_userModel = null;
	}
	
	void Start () {
		
		Hashtable data = gameObject.GetComponent<PopupData>().data as Hashtable;
		bool bought = (bool)data["bought"];
		string boosterName = (string)data["booster"];
		//get bough item data
		_boosterData = _gameModel.getItem(boosterName);
		//init popup elements
		GameObject buyButton = gameObject.transform.FindChild("buyBtn").gameObject;
		GameObject closeButton = gameObject.transform.FindChild("closeBtn").gameObject;
		GameObject buttonText = gameObject.transform.FindChild("buttonText").gameObject;
		
		SingleSprite boosterIcon = gameObject.transform.FindChild("boosterIcon").GetComponent<SingleSprite>();
		// The icon asset name and the "powerup_" and "info_" language keys are all built from the
		// booster name; "coins" gives "popup_buyItem_coins".
		boosterIcon.assetName = "popup_buyItem_"+boosterName;
		boosterIcon.Apply();
		gameObject.transform.FindChild("popupNameText").GetComponent<TextMesh>().text = _gameModel.GetText("label_permanent");
		gameObject.transform.FindChild("boosterPrizeText").GetComponent<TextMesh>().text = _boosterData.price.ToString();
		gameObject.transform.FindChild("boosterNameText").GetComponent<TextMesh>().text = _gameModel.GetText("powerup_"+boosterName);
		gameObject.transform.FindChild("boosterDescriptionText").GetComponent<TextMesh>().text = ConversionUtils.lineWrap(_gameModel.GetText("info_"+boosterName),45,true);
		buttonText.GetComponent<TextMesh>().text = _gameModel.GetText("btn_buyNow");
		//if already boutg dissable button
		if(bought){
			buttonText.SetActive(false);
			buyButton.SetActive(false);
		}else {
			buyButton.SetActive(true);
			buyButton.SetActive(true);
			//add action for buy
			buyButton.GetComponent<Button>().onTapEnd += buyBooster;
		}
		//add action for close		
		closeButton.GetComponent<Button>().onTapEnd += closePopup;
		
	}
	
	private void buyBooster(GameObject button){
		// With too little cash, no purchase is sent and the AddItemInfo popup is prepared with
		// type "Cash", which leads on to BuyCash_popup.
		if(_userModel.Cash < _boosterData.price){
			GameObject popup = _popupManager.CreatePopup("AddItemInfo_popup");
			popup.AddComponent<PopupData>().data = "Cash";
			_popupManager.AddPopup(popup);
			_popupManager.HideLastPopup();
			return;
		}
		
		_loader.Show();
		// The command component goes on the main object rather than on this popup.
		PurchasePowerUpRemote command = _mainObject.AddComponent<PurchasePowerUpRemote>();
		command.powerUpName = _boosterData.name;
		command.onComplete += transactionComplete;
		command.Execute();
	}
	
	private void transactionComplete(bool status){
		_loader.Hide();
		if(status){
			audio.Play();
			// A quantity of 1 marks the booster as owned, which DailyBonusPopup reads as quantity
			// above 0. The price is deducted locally only after success: cash 50 and price 20
			// leave 30, and CashEvent carries -20.
			_boosterData.quantity = 1;
			_userModel.Cash = _userModel.Cash - _boosterData.price;
			_eventManager.DispatchEvent(new CashEvent(-_boosterData.price));
			_eventManager.DispatchEvent(new PernamentBoosterEvent(_boosterData.name));
			_popupManager.HideLastPopup();
		}
	}
	
	private void closePopup(GameObject button){
		_popupManager.HideLastPopup();
	}
}
