/*
 * Sends the powerUp array to StoreService.updateInLevelPowerups and reports the boolean result
 * through onComplete. A failed call reports false. The component is not destroyed here, so the
 * caller owns its lifetime.
 */
using UnityEngine;
using Amf;

public class UpdatePowerUpInGame : BaseBehaviour {

	private RemoteManager _remoteManager;

	[HideInInspector]
	public Amf3Array powerUp;

	public System.Action<bool> onComplete;

	protected override void Init() {
		_remoteManager = _mainObject.GetComponent<RemoteManager>();
	}

	protected override void Clean() {
		_remoteManager = null;
		onComplete = null;
	}

	public void Execute() {
		Amf3Array arr = new Amf3Array();
		arr.DenseArray.Add(powerUp);
		// The second positional argument is always 0 here.
		arr.DenseArray.Add(0);
		AMFRequest call = new AMFRequest("StoreService", "updateInLevelPowerups", arr);
		call.successHandler += onRemoteResponse;
		call.failHandler += onRemoteFail;
		_remoteManager.Call(call);
	}

	private void onRemoteResponse(object data) {
		AMFResponse resp = data as AMFResponse;
		object payload = resp.body.Content;
		// The payload is expected to be an Amf3Wrapper holding a bool; any other shape throws on
		// the casts.
		bool result = (bool)((Amf3Wrapper)payload).Content;
		if(onComplete != null) {
			onComplete(result);
		}
	}

	private void onRemoteFail(object data) {
		if(onComplete != null) {
			onComplete(false);
		}
	}

}
