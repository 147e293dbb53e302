/*
 * Sends the coins, cash and lives fields, in that order, to UserService.saveUserCurrency. It
 * destroys itself right after issuing the call, with no success or failure handler attached, so no
 * reply is processed.
 */
using UnityEngine;
using Amf;

public class UserCurrencyRemote : BaseBehaviour {

	[HideInInspector]
	public int coins;
	[HideInInspector]
	public int cash;
	[HideInInspector]
	public int lives;

	private RemoteManager _remoteManager;

	protected override void Init() {
		_remoteManager = _mainObject.GetComponent<RemoteManager>();
	}

	public void Execute() {
		Amf3Array arr = new Amf3Array();
		arr.DenseArray.Add (coins);
		arr.DenseArray.Add (cash);
		arr.DenseArray.Add (lives);
		AMFRequest call = new AMFRequest("UserService", "saveUserCurrency", arr);
		_remoteManager.Call(call);
		Destroy(this);
	}

	private void onRemoteResponse(object data) {
	}

	private void onRemoteFail(object data) {
	}
}
