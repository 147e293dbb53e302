/*
 * Hidden connection-error popup that listens for ConnectionProblemEvent. The first event shows it
 * with a fixed title and wrapped message, enables the ButtonManager, and wires both close buttons
 * to quit the application. Clean removes the event handler.
 */
using UnityEngine;

public class ErrorTerminatePopup : BaseBehaviour {

	public TextMesh titleText;
	public TextMesh descriptionText;
	private EventManager _eventManager;
	private ButtonManager _buttonManager;
	/// <summary>
	/// Set on the first event, so later events neither show the popup again nor add the close
	/// handlers twice.
	/// </summary>
	private bool _isShowed;
	
	private string title = "Connection Error";
	private string message = "Can not connect. Please check you internet connection.";

	protected override void Init(){
		// Starts inactive and becomes visible only inside connectionProblem.
		gameObject.SetActive(false);
		_eventManager = _mainObject.GetComponent<EventManager>();
		_buttonManager = _mainObject.GetComponent<ButtonManager>();
		_eventManager.AddHandler("ConnectionProblemEvent",connectionProblem);
	}

	protected override void Clean(){
		_eventManager.RemoveHandler("ConnectionProblemEvent",connectionProblem);
		_buttonManager = null;
		_eventManager = null;
	}

	private void connectionProblem(IEvent evt){
		if(!_isShowed){
			this._buttonManager.enabled = true;
			this.gameObject.SetActive(true);
			titleText.text = title;
			descriptionText.text =ConversionUtils.lineWrap(message,55,true);
			_isShowed  = true;
			this.gameObject.transform.FindChild("closeBtn").gameObject.GetComponent<Button>().onTapEnd += close;
			this.gameObject.transform.FindChild("closeBtn2").gameObject.GetComponent<Button>().onTapEnd += close;
		}
	}
	
	private void close(GameObject button){
		// Both close buttons end the application rather than just hiding the popup.
		Application.Quit();
	}
}
