/*
 * Each tap on this object's Tap creates and shows an "ExitLevel_popup" through the PopupManager
 * found on the main object during Init.
 */
using UnityEngine;

public class AddItemTest : BaseBehaviour
{
    private PopupManager _popupManager;

    protected override void Init()
    {
        _popupManager = _mainObject.GetComponent<PopupManager>();
        Tap tap = gameObject.GetComponent<Tap>();
        tap.onTap += showAdd;
    }

    private void showAdd()
    {
        GameObject lPopup = _popupManager.CreatePopup("ExitLevel_popup");
        _popupManager.ShowPopup(lPopup);
    }
}
