/*
 * Shows the received-gift count on a HUD button. Init subscribes to GiftUpdateEvent and Clean
 * unsubscribes. Start shows the count of GiftsRecived, or blank when it is zero. Tapping opens a
 * Facebook connection popup when the session is invalid, otherwise the gift popup.
 */
using UnityEngine;

public class GiftHUDSetup : BaseBehaviour {
	
	private PopupManager _popupManager;
	private GameModel _gameModel;
	private EventManager _eventManager;
	
	public TextMesh giftValue;
	
	protected override void Init () {
		_popupManager = _mainObject.GetComponent<PopupManager>();
		_gameModel = _mainController.GetModel("Game") as GameModel;
		_eventManager = _mainObject.GetComponent<EventManager>();
		
		_eventManager.AddHandler("GiftUpdateEvent", giftUpdate);		
	}
	
	protected override void Clean () {
		_eventManager.RemoveHandler("GiftUpdateEvent", giftUpdate);
		
		_popupManager = null;
		_gameModel = null;
		_eventManager = null;
	}
	
	protected virtual void giftUpdate (IEvent evt) {
		// A null event shows "0", whereas Start leaves the text blank when there are no gifts.
		int giftAmout = evt != null ? (evt as GiftEvent).giftToAdd : 0;
		giftValue.text = giftAmout.ToString();
	}
	
	
	// Use this for initialization
	void Start () {
		Button btn = gameObject.GetComponent<Button>();
		btn.onTapEnd += showGift;
		
		int giftAmout = _gameModel.GiftsRecived.Count;
		giftValue.text = giftAmout > 0 ? giftAmout.ToString() : string.Empty;
	}
	
	private void showGift(GameObject button){
		GameObject popup;
		if (!FacebookAndroid.isSessionValid()) {
			popup = _popupManager.CreatePopup("Facebook_Connection_popup");
			// The connection popup receives false as its data.
			popup.AddComponent<PopupData>().data = false;
		} else {
			popup = _popupManager.CreatePopup("Gift_popup");
		}
		_popupManager.ShowPopup(popup);
	}
	
}
