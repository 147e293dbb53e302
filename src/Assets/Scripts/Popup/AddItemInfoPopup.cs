/*
 * Shows an info popup for a resource type, which it reads from the PopupData on the same object;
 * the title, description and button label come from language keys built from that type. Tapping
 * show hides this popup and opens the matching purchase popup, and tapping close only hides it.
 */
using UnityEngine;

public class AddItemInfoPopup : BaseBehaviour {
	private PopupManager _popupManager;
	private GameModel _gameModel;
	//type of items
	private string _type;

	protected override void Init(){
		_popupManager = _mainObject.GetComponent<PopupManager>();
		_gameModel = _mainController.GetModel("Game") as GameModel;
	}

	protected override void Clean(){
		_popupManager = null;
		_gameModel = null;
	}

	// Use this for initialization
	void Start () {
		// The type string, such as "Cash", is appended to keys like "label_no" here and forms the
		// popup name "BuyCash_popup" in show.
		_type = (string)gameObject.GetComponent<PopupData>().data;		
		Button closeBtn = gameObject.transform.FindChild("closeBtn").GetComponent<Button>();
		Button showBtn = gameObject.transform.FindChild("showBtn").GetComponent<Button>();
		
		gameObject.transform.FindChild("popupNameText").GetComponent<TextMesh>().text = _gameModel.GetText("label_no"+_type);
		gameObject.transform.FindChild("descriptionText").GetComponent<TextMesh>().text = ConversionUtils.lineWrap(_gameModel.GetText("info_no"+_type),55,true);
		gameObject.transform.FindChild("buttonText").GetComponent<TextMesh>().text = _gameModel.GetText("btn_add"+_type);
		//add button action
		showBtn.onTapEnd += show;
		closeBtn.onTapEnd += close;
	}
	
	private void close(GameObject button){
		_popupManager.HideLastPopup();
	}
	
	private void show(GameObject button){
		// This popup is hidden before the purchase popup is created and shown.
		_popupManager.HideLastPopup();
		GameObject popup = _popupManager.CreatePopup("Buy"+_type+"_popup");
		_popupManager.ShowPopup(popup);
	}
}
