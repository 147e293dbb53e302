/*
 * Paid helper that clears infection for 8 cash, charged the same way as Burst. It first cuts each
 * infection source's listOfChilds back to the source's own child component. It then turns every
 * bubble named Inf back into a plain bubble: it restores the saved material and removes the
 * infection components and the effect child.
 */
using UnityEngine;

public class Cure : BaseBehaviour {

    private UserModel _userModel;
    private PopupManager _popupManager;
    private EventManager _eventManager;

    private UserCurrencyRemote _userRemote;

    private GameObject[] _allBubbles;

    private int price = 8;

    private LevelGridLoader _levelGrid;

    protected override void Init()
    {
        _userModel = _mainController.GetModel("User") as UserModel;

        _popupManager = _mainObject.GetComponent<PopupManager>();
        _eventManager = _mainObject.GetComponent<EventManager>();
        _userRemote = GetComponent<UserCurrencyRemote>();
    }

    // Use this for initialization
    void Start()
    {
        _levelGrid = GameObject.Find("-MainComponents").GetComponent<LevelGridLoader>();
    }

	void OnMouseDown()
    {
        if (price > _userModel.Cash)
        {
            GameObject buyCash = _popupManager.CreatePopup("BuyCash_popup");
            _popupManager.ShowPopup(buyCash);
        }
        else
        {
            _userModel.Cash -= price;
            _eventManager.DispatchEvent(new CashEvent(-price));

            _userRemote.cash = price;
            _userRemote.Execute();

            // Entries up to ObstacleInfectCounter may be destroyed objects; Unity's boolean test
            // treats those as false, so they are skipped.
            for(int i = 0; i < _levelGrid.ObstacleInfectCounter; i++)
            {
                if(_levelGrid.ObstaclesInfect[i])
                {
                    _levelGrid.ObstaclesInfect[i].GetComponent<ObstacleInfect>().listOfChilds.Clear();
                    // After this step each source's list holds only the ObstacleInfectChild on the
                    // source itself.
                    _levelGrid.ObstaclesInfect[i].GetComponent<ObstacleInfect>().listOfChilds.Add(_levelGrid.ObstaclesInfect[i].GetComponent<ObstacleInfectChild>());
                }
            }

            _allBubbles = GameObject.FindGameObjectsWithTag("bubble");

            foreach (GameObject aBubble in _allBubbles)
            {
                if (aBubble.name == "Inf")
                {
                    // Renaming stops this bubble from matching Inf again. lastMaterial is read
                    // before the Destroy calls, and those Destroy calls only take effect at the
                    // end of the frame.
                    aBubble.name = "someBubble";
                    aBubble.renderer.sharedMaterial = aBubble.GetComponent<ObstacleInfectChild>().lastMaterial;
                    Destroy(aBubble.GetComponent<ObstacleInfectChild>());
                    if (aBubble.GetComponent<ObstacleInfect>())
                        Destroy(aBubble.GetComponent<ObstacleInfect>());
                    if (aBubble.transform.FindChild("InffectBubbleBegin(Clone)"))
                        Destroy(aBubble.transform.FindChild("InffectBubbleBegin(Clone)").gameObject);
                }

            }

        }
    }
}
