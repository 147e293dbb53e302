using UnityEngine;

/// <summary>
/// Popup with one close button that hides the topmost popup; InfoPopup inherits this.
/// </summary>
public class ConnectionFailPopup : BaseBehaviour {
	private PopupManager _popupManager;

	protected override void Init(){
		_popupManager = _mainObject.GetComponent<PopupManager>();
	}

	protected override void Clean(){
		_popupManager = null;
	}

	// Use this for initialization
	void Start () {
		//get closing buttton
		Button closeBtn = gameObject.transform.FindChild("closeBtn").GetComponent<Button>();
		//add action for close button
		closeBtn.onTapEnd += close;
	}
	
	private  void close(GameObject button){
		_popupManager.HideLastPopup();
	}
}
