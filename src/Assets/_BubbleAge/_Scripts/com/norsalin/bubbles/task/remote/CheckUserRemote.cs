/*
 * A task that settles, from the saved device properties, which account the game uses. On a first
 * run it shows the choice popup; after the choice, the server creates a Facebook or mobile user,
 * and the new id and password are saved. A merged Facebook account completes at once, and
 * otherwise the saved mobile account is used. Using an account points RemoteManager at that type's
 * API url and sets the AMF header before the task completes and removes itself.
 */
using System.Collections.Generic;

using UnityEngine;

using Prime31;
using Amf;

public class CheckUserRemote : BaseBehaviour, ITask
{
	public event OnTaskDelegate complete;
	public event OnTaskDelegate fail;

	private RemoteManager _remoteManager;
	private PopupManager _popupManager;
	private PersistentData _deviceData;
	private FacebookMeResult _facebookUser;

	protected override void Init()
	{
		_remoteManager = _mainObject.GetComponent<RemoteManager>();
		_popupManager = _mainObject.GetComponent<PopupManager>();
		_deviceData = _mainObject.GetComponent<PersistentData>();
	}

	protected override void Clean()
	{
		_remoteManager = null;
		_popupManager = null;
		_deviceData = null;
		_facebookUser = null;
	}

	public void Execute()
	{
		object fbId = _deviceData.GetProperty("facebook_id");
		object hasFacebook = _deviceData.GetProperty("merge");

		// The installed mark is written only after the server has created the user, so until then
		// each Execute shows the choice popup again.
		if (_deviceData.GetProperty("installed") == null)
		{
			// First run: the player chooses between a Facebook and a mobile account
			GameObject popup = _popupManager.CreatePopup("UserTypeChoose_popup");
			// createUser treats a null profile as a mobile account.
			popup.GetComponent<UserTypeChoose>().invokeCreation = createUser;
			_popupManager.ShowPopup(popup);
		}
		else if (fbId != null && hasFacebook != null && (bool)hasFacebook)
		{
			// A saved Facebook account: CheckFacebook, the task after this one, talks to the server as it
			complete(this);
			Destroy(this);
		}
		else
		{
			// This branch is also taken when a Facebook id is saved without the merge flag, so
			// that player signs in with the mobile account.
			useAccount("MOBILE_API_URL", _deviceData.GetProperty("mobile_id").ToString(), _deviceData.GetProperty("mobile_pass").ToString());
		}
	}

	private void createUser(FacebookMeResult facebookUser)
	{
		_facebookUser = facebookUser;
		_popupManager.HideLastPopup();

		Amf3Array parameters = new Amf3Array();
		string method = "createUser";

		if (facebookUser != null)
		{
			Amf3Object fbUser = new Amf3Object();
			fbUser["userFbId"] = facebookUser.id;
			fbUser["name"] = facebookUser.name;
			// A missing username, mail or gender is sent as "unknown".
			fbUser["username"] = (string.IsNullOrEmpty(facebookUser.username) ? "unknown" : facebookUser.username);
			fbUser["mail"] = (string.IsNullOrEmpty(facebookUser.email) ? "unknown" : facebookUser.email);
			fbUser["sex"] = (string.IsNullOrEmpty(facebookUser.gender) ? "unknown" : facebookUser.gender);
			parameters.DenseArray.Add(fbUser);
			method = "createFbUser";
		}

		// The url is set before any call, because RemoteManager reads it when it posts the
		// request.
		_remoteManager.url = (_mainController as BubbleAgeManager).apiConfig.GetConfigValue(facebookUser != null ? "FACEBOOK_API_URL" : "MOBILE_API_URL");

		AMFRequest requestData = new AMFRequest("UserService", method, parameters);
		requestData.successHandler += new OnResponseDelegate(onRemoteResponse);
		requestData.failHandler += new OnResponseDelegate(onRemoteFail);

		if (facebookUser != null)
		{
			// a new Facebook player brings their friends, as MergeUserRemote sends them
			Facebook.instance.graphRequest("me/friends?fields=id", (error, result) =>
			{
				((Amf3Object)parameters.DenseArray[0])["friends"] = friendIds(result);
				// The create request waits for the friend list; an error answer still sends it,
				// with an empty list.
				_remoteManager.Call(requestData);
			});
			return;
		}
		_remoteManager.Call(requestData);
	}

	// The ids in a me/friends answer, joined by commas; none when Facebook answered an error
	private static string friendIds(object result)
	{
		Dictionary<string, object> answer = result as Dictionary<string, object>;
		JsonArray friends = (answer == null) ? null : answer["data"] as JsonArray;
		// For example, ids 11 and 42 give "11,42".
		return (friends == null) ? string.Empty : string.Join(",", friends.ConvertAll(friend => ((Dictionary<string, object>)friend)["id"].ToString()).ToArray());
	}

	private void onRemoteResponse(object data)
	{
		object result = ((AMFResponse)data).body.Content;

		string userId = Resolver.Resolve(result, "userId").ToString();
		// The password is the MD5 of the user id followed by a fixed suffix.
		string userPass = MiniMD5Extensions.toMD5(userId + "YOUR_PASSWORD_SALT");

		if (_facebookUser != null)
		{
			_deviceData.SaveProperty("facebook_id", userId, true);
			_deviceData.SaveProperty("facebook_pass", userPass, true);
		}
		else
		{
			_deviceData.SaveProperty("mobile_id", userId, true);
			_deviceData.SaveProperty("mobile_pass", userPass, true);
		}
		_deviceData.SaveProperty("installed", true, true);

		useAccount(_facebookUser != null ? "FACEBOOK_API_URL" : "MOBILE_API_URL", userId, userPass);
	}

	private void onRemoteFail(object data)
	{
		EventManager.Instance.DispatchEvent(new ConnectionProblemEvent((string)data));
		fail(this);
		Destroy(this);
	}

	private void useAccount(string apiUrlKey, string id, string pass)
	{
		_remoteManager.url = (_mainController as BubbleAgeManager).apiConfig.GetConfigValue(apiUrlKey);
		CheckFacebook.setAMFHeader(id, pass);

		// complete fires before Destroy, so TaskManager starts the next task while this component
		// is still attached.
		complete(this);
		Destroy(this);
	}
}
