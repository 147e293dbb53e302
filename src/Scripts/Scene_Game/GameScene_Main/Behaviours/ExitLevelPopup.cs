/*
 * Runs the confirmation popup shown when the player leaves a level. Start fills the popup's text
 * meshes from the game model's localized strings and wires three buttons. The exit button launches
 * a transition to either the promo screen or the map, then resets the popup manager; the resume
 * and close buttons only hide the top popup. Start reads _gameModel and exit uses _popupManager,
 * so both depend on Init having set them.
 */
using UnityEngine;

public class ExitLevelPopup :  BaseBehaviour
{
	private PopupManager _popupManager;
	private GameModel _gameModel;
	/// <summary>
	/// Picks the destination when exit is tapped; callers set it right after creating the popup
	/// (GameSettingsPopup sets it to false), before any tap can occur.
	/// </summary>
	private bool _showPromo;
	
	public bool ShowPromo
	{
		get
		{
			return _showPromo;
		}
		set
		{
			_showPromo = value;
		}
	}
	
	protected override void Init ()
	{
		_popupManager = _mainObject.GetComponent<PopupManager>();
		_gameModel = _mainController.GetModel("Game") as GameModel;
	}
	
	protected override void Clean ()
	{
		_popupManager = null;
		_gameModel = null;
	}
	
	// Use this for initialization
	void Start ()
	{
		transform.FindChild("popupNameText").GetComponent<TextMesh>().text = _gameModel.GetText("label_exit");
		transform.FindChild("descriptionText").GetComponent<TextMesh>().text = ConversionUtils.lineWrap(_gameModel.GetText("info_exit"), 55, true);
		transform.FindChild("exitButtonText").GetComponent<TextMesh>().text = _gameModel.GetText("btn_exitNow");
		transform.FindChild("resumeButtonText").GetComponent<TextMesh>().text = _gameModel.GetText("btn_resume");
		
		Button closeButton = transform.FindChild("closeBtn").GetComponent<Button>();
		Button exitButton = transform.FindChild("exitBtn").GetComponent<Button>();
		Button resumeButton = transform.FindChild("resumeBtn").GetComponent<Button>();
		// Resume and close share one handler, so both only dismiss this popup and the level
		// continues.
		exitButton.onTapEnd += exit;
		resumeButton.onTapEnd += close;
		closeButton.onTapEnd += close;
	}
	
	private void exit(GameObject button)
	{
		// The transition component is added to the shared main object, not to this popup, so it
		// outlives the popup.
		if(_showPromo)
			_mainObject.AddComponent<GameToPromo>().Launch();
		else
			_mainObject.AddComponent<GameToMap>().Launch();
		
		// Reset runs after Launch, so the transition has already started when the popup stack is
		// cleared.
		_popupManager.Reset();
	}
	
	private void close(GameObject button)
	{
		_popupManager.HideLastPopup();
	}
}
