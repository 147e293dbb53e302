using UnityEngine;

using Amf;

// GiftsService.acceptGift: the server gives the player the gift accepted; it sits on a gift row's button, which runs it for each gift accepted
public class AcceptGiftRemote : BaseBehaviour
{
	[HideInInspector]
	public string giftName;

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
		parameters.DenseArray.Add(giftName);

		AMFRequest requestData = new AMFRequest("GiftsService", "acceptGift", parameters);
		requestData.successHandler += new OnResponseDelegate(onRemoteResponse);
		requestData.failHandler += new OnResponseDelegate(onRemoteFail);

		_remoteManager.Call(requestData);
	}

	private void onRemoteResponse(object data)
	{
		object result =	((AMFResponse)data).body.Content;
		Debug.Log("AcceptGiftRemote:: " + giftName + " accepted: " + ((Amf3Wrapper)result).Content);
	}

	private void onRemoteFail(object data)
	{
		EventManager.Instance.DispatchEvent(new ConnectionProblemEvent((string)data));
	}
}
