/*
 * Charges a fixed cash price on click and turns each bubble named DisasterBubble(Clone) into a
 * stone bubble by renaming it and giving it the material loaded in Start. With too little cash, a
 * purchase popup is shown instead.
 */
using UnityEngine;

public class Immortal : BaseBehaviour {

    UserModel _userModel;
	PopupManager _popupManager;
	EventManager _eventManager;
    UserCurrencyRemote _userRemote;

    

	GameObject[] _allBubbles;
    Material _stone;


    int price = 8;
	
    protected override void Init()
    {
        _userModel = _mainController.GetModel("User") as UserModel;
        _popupManager = _mainObject.GetComponent<PopupManager>();
        _eventManager = _mainObject.GetComponent<EventManager>();
        _userRemote = GetComponent<UserCurrencyRemote>();
    }
	// Use this for initialization
	void Start () {
        _stone = Resources.Load("Graphics/Low/GamePlay/Bubbles/Materials/-stone") as Material;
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

        _userRemote.cash = price;

        _userRemote.Execute();
            

        _allBubbles = GameObject.FindGameObjectsWithTag("bubble");
		foreach(GameObject obj in _allBubbles)
		{
			if(obj.name == "DisasterBubble(Clone)")
			{
				// Renamed as well as recoloured, because bubbles are matched by clone name, so a
				// later click skips it.
				obj.name = "StoneBubble(Clone)";
				obj.renderer.material = _stone;
			}
		}

	}
}
