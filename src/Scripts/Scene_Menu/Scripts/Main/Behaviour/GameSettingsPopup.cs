/*
 * Extends SettingsPopup for in-game use through its additionalInit hook, adding exit and promo
 * buttons and filling optional labels. Exit opens the ExitLevel_popup confirmation with ShowPromo
 * false, so confirming there returns to the map. The promo button skips confirmation and launches
 * GameToPromo directly. Both handlers call the inherited checkStatus first.
 */
using UnityEngine;

public class GameSettingsPopup : SettingsPopup
{
	public TextMesh exitText;
	public TextMesh _settings_text;
	public TextMesh _sensivity_text;
	
	protected override void additionalInit ()
	{
		Button exitButton = transform.FindChild("exitBtn").GetComponent<Button>();
		
		exitText.text = _gameModel.GetText("btn_exit");
		
		exitButton.onTapEnd += exit;
		
		// Unity's object-to-bool test is false for unassigned references, so prefabs without these
		// labels skip them.
		if(_settings_text)
		{
			_settings_text.text = _gameModel.GetText("mobile_settings");
		}
		
		if(_sensivity_text)
		{
			_sensivity_text.text = _gameModel.GetText("mobile_sensivity");
		}
		
		Button promoButton = transform.FindChild("promoBtn").GetComponent<Button>();
		
		promoButton.onTapEnd += showPromo;
		
		feedbackText.text = ConversionUtils.lineWrap(_gameModel.GetText("mobile_feedback"), 10, false);
	}
	
	private void exit(GameObject button)
	{
		checkStatus();
		
		GameObject warnPopup = _popupManager.CreatePopup("ExitLevel_popup");
		// ShowPromo is set before the popup is shown, so the confirmation's exit goes to the map.
		warnPopup.GetComponent<ExitLevelPopup>().ShowPromo = false;
		
		_popupManager.ShowPopup(warnPopup);
		_popupManager.HideLastPopup();
	}
	
	private void showPromo(GameObject button)
	{
		checkStatus();
		
		_mainObject.AddComponent<GameToPromo>().Launch();
		_popupManager.Reset();
	}
}
