/*
 * Logs the player into Facebook on Android, then either reinitializes the game or merges the
 * Facebook account with the stored user. connect sets _isConnecting, shows the spinner, starts the
 * login and subscribes to the FacebookManager success and failure events. loginSuccess, loginFail
 * and checkConnectStatus each unsubscribe both handlers and clear the flag. When the app resumes
 * from pause while a login is still pending, checkConnectStatus runs 0.25 s later to stop waiting.
 * On success the 'me' graph data is fetched: a matching stored facebook_id marks the merge as done
 * and reinitializes, otherwise a MergeUserRemote job runs with reInitGame and mergeFail as its
 * callbacks.
 */
using UnityEngine;

public class FacebookConnectionPopup : BaseBehaviour
{
	private GameModel _gameModel;
	
	public TextMesh _facebookConectText;
	public TextMesh _connectText;
	public TextMesh _connectWithText;
	public TextMesh _facebookText;
	
	private PopupManager _popupManager;
	private PersistentData _deviceData;
	private SpinnerLoader _loader;
	/// <summary>
	/// True only between a connect tap and the first of loginSuccess, loginFail or
	/// checkConnectStatus; OnApplicationPause and checkConnectStatus read it.
	/// </summary>
	private bool _isConnecting = false;
	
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
	
	// Use this for initialization
	void Start ()
	{
		_gameModel = _mainController.GetModel("Game") as GameModel;
		
		// The popup's creator must store a boxed bool in PopupData.data; any other value makes
		// this cast throw. True hides the close button so the player cannot dismiss the popup.
		bool excludeClose = (bool)gameObject.GetComponent<PopupData>().data;
		
		transform.FindChild("closeBtn").gameObject.SetActive(!excludeClose);
		
		Button closeButton = transform.FindChild("closeBtn").gameObject.GetComponent<Button>();
		Button connectButton = transform.FindChild("connectBtn").gameObject.GetComponent<Button>();
		closeButton.onTapEnd += close;
		connectButton.onTapEnd += connect;
		
		_facebookConectText.text = ConversionUtils.lineWrap(_gameModel.GetText("mobile_facebookc"), 10, false);
		_connectText.text = _gameModel.GetText("mobile_connect");
		_connectWithText.text = _gameModel.GetText("mobile_cwfacebook");
		_facebookText.text = _gameModel.GetText("mobile_facebook");
	}
	
	private void OnApplicationPause(bool pause)
	{
		if(!pause && _isConnecting)
		{
			// If a login event clears _isConnecting during the 0.25 s delay, checkConnectStatus
			// does nothing.
			Invoke("checkConnectStatus", 0.25f);
		}
	}
	
	private void connect(GameObject button)
	{
		_isConnecting = true;
		_loader.Show();
		
		string[] readPermissions = new string[] { "public_profile", "email", "user_friends" };
		FacebookAndroid.loginWithReadPermissions( readPermissions );
		
		// Both handlers are attached per tap and detached by whichever of the three handlers runs
		// first.
		FacebookManager.sessionOpenedEvent += loginSuccess;
		FacebookManager.loginFailedEvent += loginFail;
	}
		
	private void close(GameObject button)
	{
		_popupManager.HideLastPopup();
	}

	/// <summary>
	/// Gives up on a pending login: it detaches the event handlers and hides the spinner, but does
	/// not log out.
	/// </summary>
	private void checkConnectStatus()
	{
		if(_isConnecting)
		{
			FacebookManager.sessionOpenedEvent -= loginSuccess;
			FacebookManager.loginFailedEvent -= loginFail;
			
			_isConnecting = false;
			_loader.Hide();
		}
	}
	
	/// <summary>
	/// Shared completion path for an already-synced account and a finished merge: it launches
	/// ReInitGame, then resets and removes every popup, including this one.
	/// </summary>
	private void reInitGame()
	{
		_mainObject.AddComponent<ReInitGame>().Launch();
		
		_popupManager.Reset();
		_popupManager.RemoveAll();
	}
	
	#region Merge
	
	/// <summary>
	/// Called by MergeUserRemote on failure and when the 'me' result is null. It logs out of
	/// Facebook so the player is not left half-connected, and hides the spinner.
	/// </summary>
	private void mergeFail()
	{
		Debug.Log("FacebookConnectionPopup:: Merge Failed");
		FacebookAndroid.logout();
		_loader.Hide();
	}
	#endregion
	
	#region Facebook
	
	private void loginSuccess()
	{
		Debug.Log("FacebookConnectionPopup:: Login Succedd - still here");
		
		_isConnecting = false;
		FacebookManager.sessionOpenedEvent -= loginSuccess;
		FacebookManager.loginFailedEvent -= loginFail;
		
		// Clears the merge flag before the graph request, so it becomes true only on the
		// already-synced path.
		_deviceData.SaveProperty("merge", false, true);
		
		Facebook.instance.getMe
		(
			(error, result) =>
			{
				// A request error only logs and returns; it does not log out the way a null result
				// does.
				if (error != null)
				{
					Debug.Log("FacebookConnectionPopup:: Request for user's data is failed! - error: " + error);
					return;
				}
				
				if (result == null)
				{
	                Debug.Log("FacebookConnectionPopup:: 'me' Graph Request failed: result=" + result);
					mergeFail();
					return;
				}
				
				Debug.Log("FacebookConnectionPopup:: 'me' Graph Request result=" + result);
				
    	        FacebookMeResult user = Prime31.Json.decodeObject<FacebookMeResult>(result);
				string fbid = user.id;
				object storedFbid = _deviceData.GetProperty("facebook_id");
				
				// The stored id is compared as a string; a missing facebook_id (null) always leads
				// to the merge branch.
				if(storedFbid != null && storedFbid.ToString() == fbid)
				{
					//already sync
					_deviceData.SaveProperty("merge", true, true);
					reInitGame();
				}
				else
				{
					// The merge job is added to the main object, and its outcome returns through
					// the callbacks reInitGame and mergeFail.
					MergeUserRemote merge = _mainObject.AddComponent<MergeUserRemote>();
					merge.fbResponseData = user;
					merge.fail += mergeFail;
					merge.complete += reInitGame;
					merge.Execute();
				}
			}
		);
	}
	
	private void loginFail(Prime31.P31Error error)
	{
		// Mirrors loginSuccess's cleanup and also logs out, then shows the Facebook error message
		// in an info popup.
		Debug.Log("DEBUG - fb login fail: " + error.message);
		
		_isConnecting = false;
		FacebookAndroid.logout();
		FacebookManager.sessionOpenedEvent -= loginSuccess;
		FacebookManager.loginFailedEvent -= loginFail;
		
		_loader.Hide();
		
		GameObject infoPopupObj = _popupManager.CreatePopup("Info_popup");
		
		InfoPopup infoPopup = infoPopupObj.GetComponent<InfoPopup>();
		infoPopup.titleText.text = "Error";
		infoPopup.descriptionText.text = error.message;
		
		_popupManager.AddPopup(infoPopupObj, 1);
		_popupManager.HideLastPopup();
	}
	
	#endregion
}
