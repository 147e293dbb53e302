/*
 * Asks MobileService.androidPayment to verify one Android purchase and reports the server status
 * through onResponseStatus. Execute builds one parameter object with the user type, purchase
 * fields and an MD5 signature. For Facebook-merged users it also registers a global AMF header
 * with the stored Facebook id and password. On success, the status and the product id captured in
 * Execute are passed on. On failure, the callback gets 0 and an empty id, and a connection-problem
 * event is dispatched. Every path destroys the component.
 */
using UnityEngine;
using Amf;

public class VerifyProductRemote : BaseBehaviour {

	[HideInInspector]
	public string produtId;
	[HideInInspector]
	public string orderId;
	[HideInInspector]
	public string purchaseTime;
	[HideInInspector]
	public string purchasToken;

	public System.Action<int, string> onResponseStatus;

	private RemoteManager _remoteManager;
	private PersistentData _deviceData;
	private string _productIdToValidate;

	protected override void Init() {
		_remoteManager = _mainObject.GetComponent<RemoteManager>();
		_deviceData = _mainObject.GetComponent<PersistentData>();
	}

	protected override void Clean() {
		onResponseStatus = null;
		_remoteManager = null;
		_deviceData = null;
		_productIdToValidate = null;
	}

	public void Execute() {
		object fbId = _deviceData.GetProperty("facebook_id");
		object fbPass = _deviceData.GetProperty("facebook_pass");
		object hasFacebook = _deviceData.GetProperty("merge");
		object mobileId = _deviceData.GetProperty("mobile_id");
		object mobilePass = _deviceData.GetProperty("mobile_pass");
		bool useFacebook = false;

		// Captured here, so the success callback reports the id that was sent even if produtId
		// changes while the call is pending.
		_productIdToValidate = produtId;


		Amf3Array arr = new Amf3Array();

		Amf3Object parameter = new Amf3Object();

		arr.DenseArray.Add(parameter);

		// Facebook is used only when an id is stored and merge is stored as true. merge is cast to
		// bool, so it must be saved as a boolean. Otherwise the user is sent as "mobile" with
		// userFbId "0".
		if(fbId != null && hasFacebook != null && (bool)hasFacebook) {
			parameter["userType"] = "facebook";
			parameter["userFbId"] = fbId.ToString();
			useFacebook = true;
		} else {
			parameter["userType"] = "mobile";
			parameter["userFbId"] = "0";
		}

		parameter["orderId"] = orderId;
		parameter["productId"] = produtId;
		parameter["purchaseTime"] = purchaseTime;
		parameter["purchaseToken"] = purchasToken;
		// The MD5 input is purchasToken, orderId, produtId, purchaseTime and a constant salt,
		// concatenated in that order. Changing the order or any field changes the hash.
		parameter["signature"] = MiniMD5Extensions.toMD5(purchasToken +
		                                                 orderId +
		                                                 produtId +
		                                                 purchaseTime +
		                                                 "YOUR_PAYMENT_SIGNATURE_SALT");

		AMFRequest call = new AMFRequest("MobileService", "androidPayment", arr);
		call.successHandler += onRemoteSuccess;
		call.failHandler += onRemoteFail;
		_remoteManager.Call(call);

		// fbPass is read with ToString, so a stored facebook_id without facebook_pass throws here.
		// The header goes through the static addGlobalHeader, not onto this request object.
		if(useFacebook) {
			setAMFHeader(fbId.ToString(), fbPass.ToString());
		}
	}

	private void setAMFHeader(string id, string pass) {
		Amf3Object data = new Amf3Object();
		data["fbId"] = id;
		data["password"] = pass;
		AMFRequest.addGlobalHeader("data", false, data);
	}
	
	private void onRemoteSuccess(object data) {
		AMFResponse resp = data as AMFResponse;
		object payload = resp.body.Content;

		// status is unboxed directly as int and passed on unchanged.
		int status = (int) Resolver.Resolve(payload, "status");
		Debug.Log("PAYMENTS - Verify good, status: " + status);
		if(onResponseStatus != null) {
			onResponseStatus(status, _productIdToValidate);
		}
		Destroy(this);
	}

	private void onRemoteFail(object data) {
		Debug.Log("PAYMENTS - Verify fail");
		if(onResponseStatus != null) {
			// Status 0 with an empty product id is what callers receive when the call itself
			// fails.
			onResponseStatus(0, string.Empty);
		}
		Singleton<EventManager>.Instance.DispatchEvent(new ConnectionProblemEvent((string) data));
		Destroy(this);
	}
}
