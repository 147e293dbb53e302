/*
 * Charges the user a fixed cash price when this object is clicked, then strips each bubble named
 * BombBubble(Clone) of its ObstacleBomb component and its "New Text" child. If the balance is
 * below the price, a cash-purchase popup is shown and the method returns before anything is
 * charged.
 */
using UnityEngine;

public class Diffuse : BaseBehaviour {

    UserModel _userModel;
	PopupManager _popupManager;
	EventManager _eventManager;
	UserCurrencyRemote _userRemote;
	GameObject[] _allBubbles;
    int price = 7;
    protected override void Init()
    {
        _userModel = _mainController.GetModel("User") as UserModel;
        _popupManager = _mainObject.GetComponent<PopupManager>();
        _eventManager = _mainObject.GetComponent<EventManager>();
        _userRemote = GetComponent<UserCurrencyRemote>();
    }

	void OnMouseDown () {
        if (price > _userModel.Cash)
        {

            GameObject popup = _popupManager.CreatePopup("BuyCash_popup");

            _popupManager.ShowPopup(popup);

            return;
        }

        _userModel.Cash -= price;
        _eventManager.DispatchEvent(new CashEvent(-price));

        // The remote request is given the price, not the new balance, before it is executed.
        _userRemote.cash = price;

        _userRemote.Execute();

        _allBubbles = GameObject.FindGameObjectsWithTag("bubble");
        foreach (GameObject obj in _allBubbles)
        {
            if (obj.name == "BombBubble(Clone)")
            {
                Destroy(obj.GetComponent<ObstacleBomb>());
                Destroy(obj.transform.Find("New Text").gameObject);
            }
        }
	}
	

}
