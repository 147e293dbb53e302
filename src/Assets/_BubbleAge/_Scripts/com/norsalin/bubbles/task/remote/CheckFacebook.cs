/*
 * Reads the saved facebook_id, facebook_pass and merge values. Only when all three exist and merge
 * is true does it point the RemoteManager at the config's FACEBOOK_API_URL and register, through
 * setAMFHeader, a global AMF header named "data" holding the id and password. Otherwise the
 * address and headers stay as they were. The task then completes and removes itself.
 */
using UnityEngine;

using Amf;

// Boot task 5 (and ReInitGame's): a player joined with Facebook (MergeUserRemote) talks to the server as that Facebook player
public class CheckFacebook : BaseBehaviour, ITask
{
	public event OnTaskDelegate complete;
	public event OnTaskDelegate fail;

	private RemoteManager _remoteManager;
	private PersistentData _deviceData;

	protected override void Init()
	{
		_remoteManager = _mainObject.GetComponent<RemoteManager>();
		_deviceData = _mainObject.GetComponent<PersistentData>();
	}

	protected override void Clean()
	{
		_remoteManager = null;
		_deviceData = null;
	}

	public void Execute()
	{
		object fbId = _deviceData.GetProperty("facebook_id");
		object fbPass = _deviceData.GetProperty("facebook_pass");
		object hasFacebook = _deviceData.GetProperty("merge");

		// PersistentData returns null for a key never saved, so any one of the three missing keeps
		// the mobile address. The merge value must come back as a bool for the cast to succeed.
		if (fbId != null && fbPass != null && hasFacebook != null && (bool)hasFacebook)
		{
			Debug.Log("CheckFacebook:: Facebook user " + fbId);
			_remoteManager.url = _mainController.apiConfig.GetConfigValue("FACEBOOK_API_URL");
			setAMFHeader(fbId.ToString(), fbPass.ToString());
		}
		else
		{
			Debug.Log("CheckFacebook:: mobile user");
		}

		complete(this);
		Destroy(this);
	}

	public static void setAMFHeader(string id, string pass)
	{
		Amf3Object userData 	= new Amf3Object();
		userData["fbId"]		= id;
		userData["password"] 	= pass;
		AMFRequest.addGlobalHeader("data", false, userData);
	}
}
