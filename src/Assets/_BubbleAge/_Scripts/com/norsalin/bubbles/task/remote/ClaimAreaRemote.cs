/*
 * Claims the area in areaId through the server's StoreService and passes the server's yes or no
 * answer to onComplete. Set areaId and onComplete before calling Execute. The component destroys
 * itself after either answer. On failure onComplete is never called, and a connection problem
 * event is dispatched with the failure text.
 */
using System;
using UnityEngine;

using Amf;

public class ClaimAreaRemote : BaseBehaviour
{
	[HideInInspector]
	public int areaId;
	public Action<bool> onComplete;

	private RemoteManager _remoteManager;

	protected override void Init()
	{
		_remoteManager = _mainObject.GetComponent<RemoteManager>();
	}

	protected override void Clean()
	{
		_remoteManager = null;
		onComplete = null;
	}

	public void Execute()
	{
		Amf3Array parameters = new Amf3Array();
		parameters.DenseArray.Add(this.areaId);

		AMFRequest requestData = new AMFRequest("StoreService", "claimArea", parameters);
		requestData.successHandler += new OnResponseDelegate(onRemoteResponse);
		requestData.failHandler += new OnResponseDelegate(onRemoteFail);

		_remoteManager.Call(requestData);
	}

	private void onRemoteResponse(object data)
	{
		object result =	((AMFResponse)data).body.Content;
		bool isClaimed = (bool)((Amf3Wrapper)result).Content;

		if (onComplete != null)
		{
			onComplete(isClaimed);
		}

		// Destroy with a component removes only this script, not its GameObject.
		Destroy(this);
	}

	private void onRemoteFail(object data)
	{
		EventManager.Instance.DispatchEvent(new ConnectionProblemEvent((string)data));
		Destroy(this);
	}
}
