/*
 * Paid helper that unfreezes ice bubbles for 2 cash. A click opens the buy-cash popup when cash
 * falls short. Otherwise it charges the user model, dispatches the change, sends the charge
 * through the remote request and calls HelperUnfreezeIceBubbles.
 */
using UnityEngine;

public class Burst : BaseBehaviour
{
    private UserModel _userModel;
    private PopupManager _popupManager;
    private EventManager _eventManager;

    private UserCurrencyRemote _userRemote;
    private GamePlayUserData _userData;

    private int price = 2;

    protected override void Init()
    {
        _userModel = _mainController.GetModel("User") as UserModel;

        _popupManager = _mainObject.GetComponent<PopupManager>();
        _eventManager = _mainObject.GetComponent<EventManager>();
        _userRemote = GetComponent<UserCurrencyRemote>();
    }

    // Use this for initialization
    void Start () {

        _userData = GameObject.Find("-MainComponents").GetComponent<GamePlayUserData>();
	}

    void OnMouseDown()
    {
        // Cash equal to the price is enough, and 2 cash leaves 0.
        if (price > _userModel.Cash)
        {
            GameObject buyCash = _popupManager.CreatePopup("BuyCash_popup");
            _popupManager.ShowPopup(buyCash);
        }
        else
        {
            _userModel.Cash -= price;
            _eventManager.DispatchEvent(new CashEvent(-price));

            // The remote receives the positive price while the event carries its negation.
            _userRemote.cash = price;
            _userRemote.Execute();

            _userData.HelperUnfreezeIceBubbles();
        }
    }
}
