/*
 * Sends StoreService.addItem with the item names and counts as a single associative array
 * parameter. The wrapped boolean in the reply goes to onComplete, and then the component removes
 * itself. A failure raises ConnectionProblemEvent and also removes the component, without calling
 * onComplete.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Amf;

public class AddItemRemote : BaseBehaviour
{
	[HideInInspector]
	public Dictionary<string, int> itemsDataToSend;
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
		Amf3Array items = new Amf3Array();
		foreach (KeyValuePair<string, int> item in itemsDataToSend)
		{
			items.AssociativeArray.Add(item.Key, item.Value);
		}

		Amf3Array parameters = new Amf3Array();
		parameters.DenseArray.Add(items);

		AMFRequest requestData = new AMFRequest("StoreService", "addItem", parameters);
		requestData.successHandler += new OnResponseDelegate(onRemoteResponse);
		requestData.failHandler += new OnResponseDelegate(onRemoteFail);

		_remoteManager.Call(requestData);
	}

	private void onRemoteResponse(object data)
	{
		object result =	((AMFResponse)data).body.Content;
		// The reply's content must be an Amf3Wrapper holding a bool, or these casts throw.
		bool isAdded = (bool)((Amf3Wrapper)result).Content;

		if (onComplete != null)
		{
			onComplete(isAdded);
		}

		Destroy(this);
	}

	private void onRemoteFail(object data)
	{
		EventManager.Instance.DispatchEvent(new ConnectionProblemEvent((string)data));
		Destroy(this);
	}
}
