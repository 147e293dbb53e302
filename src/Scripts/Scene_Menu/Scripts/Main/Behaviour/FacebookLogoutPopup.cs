/*
 * Popup that logs the player out of Facebook and resets locally stored account data. It reuses the
 * connection popup's layout and fields, but with fixed English text, and its connect button
 * performs the logout. Logout deletes the stored credentials, the facebook_id read by
 * FacebookConnectionPopup, the install flag and the merge flag, then launches ReInitGame2 and
 * clears every popup.
 */
using UnityEngine;

public class FacebookLogoutPopup : BaseBehaviour
{
	private GameModel _gameModel;
	
	public TextMesh _facebookConectText;
	public TextMesh _connectText;
	public TextMesh _connectWithText;
	public TextMesh _facebookText;
	
	private PopupManager _popupManager;
	private PersistentData _deviceData;
	private SpinnerLoader _loader;
	
	protected override void Init ()
	{
		_popupManager = _mainObject.GetComponent<PopupManager>();
		_deviceData = _mainObject.GetComponent<PersistentData>();
		_loader = gameObject.GetComponent<SpinnerLoader>();
	}
	
	protected override void Clean ()
	{
		_popupManager = null;
		_loader = null;
		_deviceData = null;
	}
	
	void Start ()
	{
		_gameModel = _mainController.GetModel("Game") as GameModel;
		
		// PopupData.data must be a boxed bool, as in the connection popup; true hides the close
		// button.
		bool excludeClose = (bool)gameObject.GetComponent<PopupData>().data;
		
		transform.FindChild("closeBtn").gameObject.SetActive(!excludeClose);
		
		Button closeButton = transform.FindChild("closeBtn").gameObject.GetComponent<Button>();
		Button connectButton = transform.FindChild("connectBtn").gameObject.GetComponent<Button>();
		closeButton.onTapEnd += close;
		connectButton.onTapEnd += logout;
		
		_facebookConectText.text = "Facebook";
		_connectText.text = "Logout";
		_connectWithText.text = "Are you sure you want to";
		_facebookText.text = "log out from Facebook?";
	}
	
	private void logout(GameObject button)
	{
		FacebookAndroid.logout();
		
		// The keys are deleted before reinitializing, so the restarted game sees no stored mobile
		// or Facebook identity.
		_deviceData.DeleteProperty("mobile_id");
		_deviceData.DeleteProperty("mobile_pass");
		_deviceData.DeleteProperty("facebook_id");
		_deviceData.DeleteProperty("facebook_pass");
		_deviceData.DeleteProperty("installed");
		_deviceData.DeleteProperty("merge");
		
		_loader.Hide();
		reInitGame();
	}
	private void close(GameObject button)
	{
		_popupManager.HideLastPopup();
	}
	
	/// <summary>
	/// Clears the popup stack after launching ReInitGame2, so this popup goes away with the others.
	/// </summary>
	private void reInitGame()
	{
		_mainObject.AddComponent<ReInitGame2>().Launch();
		
		_popupManager.Reset();
		_popupManager.RemoveAll();
	}
}
