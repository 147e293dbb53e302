/*
 * Sends the chosen pre-level power-ups and their cost to the store service in one
 * updatePreLevelPowerups call, then destroys itself on either reply. Neither complete nor fail is
 * raised, and the response content is not read.
 */
using UnityEngine;

using Amf;

public class PreLevelPowerupsRemote : BaseBehaviour, ITask
{
	public event OnTaskDelegate complete;
	public event OnTaskDelegate fail;
	
	[HideInInspector]
	public Amf3Array powerupToSend;
	[HideInInspector]
	public int cost;

	private RemoteManager _remoteManager;

	protected override void Init()
	{
		_remoteManager = _mainObject.GetComponent<RemoteManager>();
	}

	protected override void Clean()
	{
		_remoteManager = null;
	}

	public void Execute()
	{
		Amf3Array parameters = new Amf3Array();
		// Both fields must be set before Execute. They are sent in order: power-ups, then cost.
		parameters.DenseArray.Add(powerupToSend);
		parameters.DenseArray.Add(cost);

		AMFRequest requestData = new AMFRequest("StoreService", "updatePreLevelPowerups", parameters);
		requestData.successHandler += new OnResponseDelegate(onRemoteSuccess);
		requestData.failHandler += new OnResponseDelegate(onRemoteFail);
		
		_remoteManager.Call(requestData);
	}

	private void onRemoteSuccess(object data)
	{
		Destroy(this);
	}

	private void onRemoteFail(object data)
	{
		Destroy(this);
	}
}
