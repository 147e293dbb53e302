/*
 * A task that fetches a friend list over HTTP with the Android Facebook session token and stores
 * it in the game model. complete is raised right after Execute starts the request, so the chain
 * moves on without waiting. The coroutine later parses the XML and writes RandomFriends. Without a
 * valid session, the task only reports completion and destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class UpdateRandomFriends : BaseBehaviour, ITask {

	private GameModel _gameModel;

	public event OnTaskDelegate complete;
	public event OnTaskDelegate fail;

	protected override void Init() {
		_gameModel = _mainController.GetModel("Game") as GameModel;
	}

	public void Execute() {
		if(FacebookAndroid.isSessionValid()) {
			StartCoroutine(getRandomFriends(FacebookAndroid.getAccessToken()));
		} else {
			Destroy(this);
		}

		complete(this);
	}

	IEnumerator getRandomFriends(string accesToken) {
		// The URL comes from the api config key with the token appended as the access_token query
		// parameter.
		string url = _mainController.apiConfig.GetConfigValue("FACEBOOK_RANDOM_FRIENDS_URL") + "?access_token=" + accesToken;
		WWW requestCall = new WWW(url);
		yield return requestCall;

		// On any request error, RandomFriends is left unchanged.
		if(!string.IsNullOrEmpty(requestCall.error)) {
			Destroy(this);
			yield break;
		}

		XmlDocument xml = new XmlDocument();
		// A null resolver stops the parser from fetching external resources such as DTDs.
		xml.XmlResolver = null;
		xml.LoadXml(requestCall.text);
		// Expects a root element named friends whose friendString attribute holds the encoded
		// list.
		XmlNode friendNode = xml.SelectSingleNode("friends");

		_gameModel.RandomFriends = parseFriends(friendNode.Attributes.GetNamedItem("friendString").InnerText);

		Destroy(this);
	}

	/// <summary>
	/// Records are split on '#', and fields on '|' as name|photo|id. "Ann|a.jpg|1#Bob|b.jpg|2#"
	/// gives two friends, and the empty piece after the trailing '#' is skipped. A record with
	/// fewer than three fields throws IndexOutOfRangeException.
	/// </summary>
	private List<RandomFriend> parseFriends(string friendsData)
	{
		List<RandomFriend> friends = new List<RandomFriend>();

		RandomFriend thisFriend;
		string[] friendsDataArray = friendsData.Split(new char[]{'#'});
		string[] datas;
		foreach(string s in friendsDataArray) {
			if(s.Length > 0) {
				thisFriend = new RandomFriend();
				datas = s.Split(new char[]{'|'});
				thisFriend.name = datas[0];
				thisFriend.photo = datas[1];
				thisFriend.id = datas[2];
				friends.Add(thisFriend);
			}
		}

		return friends;
	}
}
