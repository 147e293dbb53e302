/*
 * Lets a new player choose between a Facebook account and a mobile-only account, and reports the
 * result through the three callbacks. A Facebook choice starts a read-permission login and listens
 * for the session-opened and login-failed events. On success it requests the user's profile and
 * passes the decoded result to invokeCreation. The mobile choice passes null instead. If the app
 * comes back from the background while a login is still pending, checkConnectStatus treats it as
 * cancelled.
 */
using UnityEngine;
using System;
using Prime31;

public class UserTypeChoose : BaseBehaviour {
    private PersistentData _deviceData;
    /// <summary>
    /// True from the Facebook tap until success, failure or cancellation. It tells a resume-time
    /// check whether a login is still pending.
    /// </summary>
    private bool _isConnecting;

    /// <summary>
    /// invokeStart and invokeCancel are null-checked before use. invokeCreation is not, so it must
    /// be assigned before either button is tapped.
    /// </summary>
    public Action invokeStart;
    public Action invokeCancel;
    public Action<FacebookMeResult> invokeCreation;

    #region init/clean
    protected override void Init(){
        _deviceData = _mainObject.GetComponent<PersistentData>();
    }

    protected override void Clean(){
        _deviceData = null;
        invokeStart = null;
        invokeCancel = null;
        invokeCreation = null;
    }
    #endregion

    #region behaviour
    private void Start(){
        var facebookButton = this.gameObject.transform.FindChild("facebookBtn").GetComponent<Button>();
        var mobileButton = this.gameObject.transform.FindChild("mobileBtn").GetComponent<Button>();

        facebookButton.onTapEnd += facebookConnect;
        mobileButton.onTapEnd += mobileCreate;
    }

    private void OnApplicationPause(bool pause){
        if(!pause && _isConnecting){
            // The short delay gives a login result the chance to arrive and clear _isConnecting
            // before this counts as a cancel.
            Invoke("checkConnectStatus", 0.25f);
        }
    }

    private void checkConnectStatus(){
        if(_isConnecting){
            // Unsubscribes so that a late login event cannot fire after the cancel.
            FacebookManager.sessionOpenedEvent -= loginSuccess;
            FacebookManager.loginFailedEvent -= loginFail;
            _isConnecting = false;
            if(invokeCancel != null){
                invokeCancel();
            }
        }
    }
    #endregion

    #region utils
    private void facebookConnect(GameObject button) {
        Debug.Log("UserTypeChoose:: Connect to facebook");
        _isConnecting = true;
        if(invokeStart != null){
            invokeStart();
        }

        var permissions = new[]{ "public_profile", "email", "user_friends"};
        FacebookAndroid.loginWithReadPermissions(permissions);
        FacebookManager.sessionOpenedEvent += loginSuccess;
        FacebookManager.loginFailedEvent += loginFail;
    }

    private void mobileCreate(GameObject button) {
        Debug.Log("UserTypeChoose:: Play as mobile user");
        if(invokeStart != null){
            invokeStart();
        }
        // Null means no Facebook profile, which is the same value a failed profile request sends.
        invokeCreation(null);
    }

    private void loginSuccess() {
        Debug.Log("UserTypeChoose:: Login Succedd - still here");
        _isConnecting = false;

        FacebookManager.sessionOpenedEvent -= loginSuccess;
        FacebookManager.loginFailedEvent -= loginFail;

        // "merge" stays false unless the profile request below succeeds.
        _deviceData.SaveProperty("merge", false);

        Facebook.instance.getMe((error,result) => {
            //error Handler - Detail about error: http://developers.facebook.com/docs/ios/errors/
            if(error != null){
                Debug.Log("UserTypeChoose:: Request for user's data is failed! - error: " + error);
            }
            //result Handler
            if(result == null){
                Debug.Log("UserTypeChoose:: 'me' Graph Request failed: result=" + result);
                //if get me return null result probable mean next scenario: user when asked for permissions came backed without giving any, so try to login again.
                FacebookAndroid.logout();
                invokeCreation(null);
                return;
            }else{
                Debug.Log("FacebookConnectionPopup:: 'me' Graph Request result=" + result);
                invokeCreation(Json.decodeObject<FacebookMeResult>(result));
                // Saved as true only after the profile has been handed to invokeCreation.
                _deviceData.SaveProperty("merge", true);
            }
            return;
        });
    }

    private void loginFail(P31Error error) {
        Debug.Log("UserTypeChoose:: fb login fail: " + error.message);
        _isConnecting = false;
        // Logs out and unsubscribes so the next attempt starts with no leftover session or
        // handlers.
        FacebookAndroid.logout();

        FacebookManager.sessionOpenedEvent -= loginSuccess;
        FacebookManager.loginFailedEvent -= loginFail;
        if(invokeCancel != null){
            invokeCancel();
        }
    }
    #endregion
}
