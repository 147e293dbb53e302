using UnityEngine;

public class GameHUDSetup : HUDSetup {
	
	protected override void scoreUpdate (IEvent evt) {
		// do nothing.. in this game version we don not need to siplay score in hud
	}
	
	protected override void textsUpdate (IEvent evt) {
		// Requires children named "totalText" and "nextText" under this object.
		gameObject.transform.FindChild("totalText").GetComponent<TextMesh>().text = _gameModel.GetText("text_score");
		gameObject.transform.FindChild("nextText").GetComponent<TextMesh>().text = _gameModel.GetText("text_nextLifeIn");
	}
	
	/// <summary>
	/// Always opens the game settings popup; the button argument is not used.
	/// </summary>
	protected override void showSettings(GameObject button){
		GameObject popup = _popupManager.CreatePopup("GameSettings_popup");
		_popupManager.ShowPopup(popup);
	}
	
}
