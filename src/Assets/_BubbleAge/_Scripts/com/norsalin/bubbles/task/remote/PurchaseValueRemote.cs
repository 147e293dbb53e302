/*
 * Asks the store service for a purchaseValue flag, sending no parameters, and passes the returned
 * bool to onComplete when one is set. A failed call only dispatches a connection problem event.
 * Neither handler destroys the component, so it stays on its object after the reply.
 */
using System;
using UnityEngine;
using Amf;

public class PurchaseValueRemote : BaseBehaviour
{
	public Action<bool> onComplete;
	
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
		AMFRequest requestData = new AMFRequest("StoreService", "purchaseValue", new Amf3Array());
		requestData.successHandler += new OnResponseDelegate(onRemoteResponse);
		requestData.failHandler += new OnResponseDelegate(onRemoteFail);
		
		_remoteManager.Call(requestData);
	}
	
	private void onRemoteResponse(object data)
	{
		object result =	((AMFResponse)data).body.Content;
		bool isPurchased = (bool)((Amf3Wrapper)result).Content;
		
		if (onComplete != null)
		{
			onComplete(isPurchased);
		}						
	}
	
	private void onRemoteFail(object data)
	{
		EventManager.Instance.DispatchEvent(new ConnectionProblemEvent((string)data));
	}
}
