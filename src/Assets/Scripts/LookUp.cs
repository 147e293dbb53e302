/*
 * Lets the player pay to scroll the bubble layout down to height zero, hold it there for a second,
 * and scroll it back to where it started. A click charges the price, freezes shooting, disables
 * the lower colliders and records the start height. Update moves the layout 0.1 units a frame, and
 * a coroutine flips the direction after the pause.
 */
using UnityEngine;
using System.Collections;

public class LookUp : BaseBehaviour
{
    UserModel _userModel;
	PopupManager _popupManager;
	EventManager _eventManager;
	UserCurrencyRemote _userRemote;

    GameObject _Layout;
    GameObject _DownColliders;
	
	bool scrollDown;
    bool scrolUp, freezeShoot;

    float baseLayoutPosition; 
    LevelControl _levelControl;
   
    int price = 1;
    protected override void Init()
    {
        _userModel = _mainController.GetModel("User") as UserModel;
        _popupManager = _mainObject.GetComponent<PopupManager>();
        _eventManager = _mainObject.GetComponent<EventManager>();
        _userRemote = GetComponent<UserCurrencyRemote>();
    }

	// Use this for initialization
	void Start ()
    {
        _Layout = GameObject.Find("-BulletsLayout");
        _levelControl = GameObject.Find("-MainComponents").GetComponent<LevelControl>();
	}
	
	// Update is called once per frame
	void Update () {
	    if(scrollDown && !scrolUp)
        {
            if (_Layout.transform.position.y > 0f)
            {
                _Layout.transform.position -= new Vector3(0f, 0.1f, 0f);
                // Once below 0.1, e.g. at 0.05, it snaps to exactly 0, and the one-second wait
                // starts.
                if (_Layout.transform.position.y < 0.1f)
                {
                    _Layout.transform.position = new Vector3(_Layout.transform.position.x, 0f, _Layout.transform.position.z);
					StartCoroutine(WaitForScrollDown());
				   freezeShoot = true;
                }
            }
            else if(!freezeShoot)
            {
                // Reached only when the layout is already at or below zero at purchase, so the
                // scroll is ended at once.
                PlayerControler.freezeShoot = false;
                scrollDown = false;
                _levelControl.EnableDownColliders();
            }
        }
        else if(scrolUp && !scrollDown)
        {
            if(_Layout.transform.position.y < baseLayoutPosition)
            {
                _Layout.transform.position += new Vector3(0f, 0.1f, 0f);
                // Snaps to the start height once within 0.1 of it and clears both flags so a new
                // purchase is accepted.
                if (_Layout.transform.position.y > baseLayoutPosition - 0.1f)
                {
                    _Layout.transform.position = new Vector3(_Layout.transform.position.x, baseLayoutPosition, _Layout.transform.position.z);
                    scrollDown = false;
                    scrolUp = false;
                    _levelControl.EnableDownColliders();
                    PlayerControler.freezeShoot = false;
                }
            }
        }
	}

	IEnumerator WaitForScrollDown()
	{
		yield return new WaitForSeconds(1f);
		scrollDown = false;
        scrolUp = true;
	}
    void OnMouseDown()
    {
     
        if (price > _userModel.Cash)
        {

            GameObject popup = _popupManager.CreatePopup("BuyCash_popup");

            _popupManager.ShowPopup(popup);

            return;
        }
        // Checked after the cash test, so a short balance still shows the popup during a scroll.
        if (scrollDown || scrolUp)
            return;

        _userModel.Cash -= price;
        _eventManager.DispatchEvent(new CashEvent(-price));
        _userRemote.cash = price;
        _userRemote.Execute();
        if (!scrollDown && !scrolUp)
        {
            freezeShoot = false;
            PlayerControler.freezeShoot = true;
            _levelControl.DisableDownColliders();
               
            scrollDown = true;
            baseLayoutPosition = _Layout.transform.position.y;
        }
        
    }
}
