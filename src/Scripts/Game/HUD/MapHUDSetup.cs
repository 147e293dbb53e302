/*
 * Map version of the HUD, which fills in the score and next-life labels for the current language
 * and opens the map settings popup.
 */
using UnityEngine;

public class MapHUDSetup : HUDSetup {

    protected override void textsUpdate(IEvent evt) {
        gameObject.transform.FindChild("totalText").GetComponent<TextMesh>().text = _gameModel.GetText("text_totalScore");
        gameObject.transform.FindChild("nextText").GetComponent<TextMesh>().text = _gameModel.GetText("text_nextLifeIn");
    }

    protected override void showSettings(GameObject button) {
        var popup = _popupManager.CreatePopup("MapSettings_popup");
        _popupManager.ShowPopup(popup);
    }
}
