using UnityEngine;
using System.Collections.Generic;

// the pre-level popup's invite button: invites, in one app request, the friends the popup lists (GameModel.RandomFriends); the popup hands it the game model
public class InviteAllButton : MonoBehaviour {
	private GameModel _gameModel;

	public void setGameModel(GameModel gameModel) {
		_gameModel = gameModel;
	}

	void OnMouseUp() {

		// setGameModel must run first, or the friends check throws once a session is valid. An
		// empty friend list still sends.
		if(FacebookAndroid.isSessionValid() && _gameModel.RandomFriends != null) {

			List<string> friendsIds = new List<string>();
			foreach(RandomFriend friend in _gameModel.RandomFriends) {
				friendsIds.Add(friend.id);
			}

			// Each click adds another FacebookSendRequest component to this object.
			FacebookSendRequest _sendRequest = gameObject.AddComponent<FacebookSendRequest>();
			_sendRequest.message	= "Play with me at Bubble Age, the latest Bubble Game!";
			_sendRequest.title		= "Bubble Age";
			_sendRequest.to			= friendsIds;
			_sendRequest.Send();
		}
	}
}
