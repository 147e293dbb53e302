/*
 * Fills the popup's texts from GameModel and from the config's end-of-level bubble offer, then
 * wires the two buttons. If the player has too little cash, buy opens BuyCash_popup instead.
 * Otherwise buy pays locally, reports the spend to the server through UserCurrencyRemote, grants
 * the bubbles by event and hides the popup. Finish dispatches a lost EndLevelEvent with the
 * current score. Start and both handlers rely on the references Init gathers.
 */
using UnityEngine;

// Out of bubbles: more bubbles for cash, and play goes on; giving up ends the level lost
public class NoBubblesPopup : BaseBehaviour
{
	private PopupManager _popupManager;
	private EventManager _eventManager;
	private GameModel _gameModel;
	private UserModel _userModel;
	private GameConfigData _gameConfig;
	private UserCurrencyRemote _userRemote;
	
	protected override void Init ()
	{
		_popupManager = _mainObject.GetComponent<PopupManager>();
		_eventManager = _mainObject.GetComponent<EventManager>();
		_gameModel = _mainController.GetModel("Game") as GameModel;
		_userModel = _mainController.GetModel("User") as UserModel;
		_gameConfig = (_mainController.GetModel("Config") as ConfigModel).gameConfig;
		// UserCurrencyRemote is taken from this popup's own GameObject, not from the main object.
		_userRemote = GetComponent<UserCurrencyRemote>();
	}
	
	protected override void Clean ()
	{
		_popupManager = null;
		_eventManager = null;
		_gameModel = null;
		_userModel = null;
		_gameConfig = null;
		_userRemote = null;
	}
	
	void Start ()
	{
		transform.FindChild("popupNameText").GetComponent<TextMesh>().text = _gameModel.GetText("text_failCauseBubbles");
		// The text_bubblesFor template is filled with the bubble count first and the price second.
		transform.FindChild("offerText").GetComponent<TextMesh>().text = ConversionUtils.addValueToString(_gameModel.GetText("text_bubblesFor"), new string[] { _gameConfig.ExtraBubbleNumberEnd.ToString(), _gameConfig.ExtraBubblePriceEnd.ToString() });
		transform.FindChild("buyButtonText").GetComponent<TextMesh>().text = _gameModel.GetText("btn_buyNow");
		transform.FindChild("finishButtonText").GetComponent<TextMesh>().text = _gameModel.GetText("btn_finish");
		
		transform.FindChild("buyBtn").GetComponent<Button>().onTapEnd += buy;
		transform.FindChild("finishBtn").GetComponent<Button>().onTapEnd += finish;
	}
	
	private void buy(GameObject button)
	{
		int price = _gameConfig.ExtraBubblePriceEnd;
		// A price equal to the cash is allowed: with 10 cash and a price of 10, the purchase goes
		// through and leaves 0.
		if(price > _userModel.Cash)
		{
			BubbleConsts.SHOW_NO_BUBBLES_POPUP = true;
			_popupManager.ShowPopup(_popupManager.CreatePopup("BuyCash_popup"));
			_popupManager.HideLastPopup();
			return;
		}
		
		// Cash is lowered in the model and announced with a negative CashEvent before the spend is
		// sent to the server through _userRemote.
		_userModel.Cash -= price;
		_eventManager.DispatchEvent(new CashEvent(-price));
		_userRemote.cash = price;
		_userRemote.Execute();
		_eventManager.DispatchEvent(new ExtraBubblesEvent(_gameConfig.ExtraBubbleNumberEnd));
		_popupManager.HideLastPopup();
	}
	
	private void finish(GameObject button)
	{
		GamePlayUserData userData = GameObject.Find("-MainComponents").GetComponent<GamePlayUserData>();
		_eventManager.DispatchEvent(new EndLevelEvent(userData.GetCurrentPlayerScore(), false));
	}
}
