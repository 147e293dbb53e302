/*
 * Sends StoreService.buyArea with the area id. Only a failure is handled, by raising
 * ConnectionProblemEvent, and the component stays on its object whatever the outcome.
 */
using UnityEngine;

using Amf;

public class BuyAreaRemote : BaseBehaviour
{
	[HideInInspector]
	public int areaId;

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
		parameters.DenseArray.Add(this.areaId);

		AMFRequest requestData = new AMFRequest("StoreService", "buyArea", parameters);
		requestData.failHandler += new OnResponseDelegate(onRemoteFail);

		_remoteManager.Call(requestData);
	}

	private void onRemoteFail(object data)
	{
		EventManager.Instance.DispatchEvent(new ConnectionProblemEvent((string)data));
	}
}
