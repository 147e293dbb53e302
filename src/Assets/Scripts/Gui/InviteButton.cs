/*
 * On release, sends a request to the friends listed by the unlock popup when it reports a
 * connection, and closes the popup when the dialog completes; otherwise the popup opens its
 * connect prompt.
 */
using UnityEngine;

public class InviteButton : MonoBehaviour {
	public UnlockAreaPopup _unlockPopup;
	
	void OnMouseUp() {
	
		if(_unlockPopup.IsFacebookConnection()) {

			FacebookManager.dialogCompletedWithUrlEvent += onComplete;

			// A new request component is added on each click.
			FacebookSendRequest _sendRequest = gameObject.AddComponent<FacebookSendRequest>();
			_sendRequest.message	= "Play with me at Bubble Age, the latest Bubble Game!";
			_sendRequest.title		= "Bubble Age";
			_sendRequest.to			= _unlockPopup.FriendsID_List;
			_sendRequest.Send();
			
		} else {
			_unlockPopup.CreateConnectToFacebookPopup();
		}
	}
	
	private void onComplete(string str) {
		_unlockPopup.close(_unlockPopup.exitBtn);
	}

}
