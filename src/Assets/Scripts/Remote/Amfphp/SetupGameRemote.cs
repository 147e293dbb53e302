/*
 * A task that calls InitService.setup with no arguments. If the reply reports consecutive days, it
 * adds a DailyBonus popup set to that day. The task completes on success and on failure alike, so
 * a failed call does not halt the task chain.
 */
using UnityEngine;
using Amf;

public class SetupGameRemote : BaseBehaviour, ITask {

	private RemoteManager _remoteManager;
	private PopupManager _popupManager;

	public event OnTaskDelegate complete;
	public event OnTaskDelegate fail;

	protected override void Init() {
		_remoteManager = _mainObject.GetComponent<RemoteManager>();
		_popupManager = _mainObject.GetComponent<PopupManager>();
	}

	protected override void Clean() {
		_remoteManager = null;
		_popupManager = null;
	}

	public void Execute() {
		Amf3Array arr = new Amf3Array();
		AMFRequest call = new AMFRequest("InitService", "setup", arr);
		call.successHandler += onRemoteSuccess;
		call.failHandler += onRemoteFail;
		_remoteManager.Call(call);	
	}

	private void onRemoteSuccess(object data) {
		AMFResponse resp = data as AMFResponse;
		object payload = resp.body.Content;
		// Unboxed directly as int; the reply must contain consecutiveDays.
		int consecutiveDays = (int) Resolver.Resolve(payload, "consecutiveDays");
		Debug.Log("-->> bonusDays=" + consecutiveDays);

		// Zero means no bonus. A value of 3 creates the popup with currentDay 3 and hands it to
		// the popup manager; StartPopups is queued at a later index in the startup chains.
		if(consecutiveDays > 0) {
			GameObject popup = _popupManager.CreatePopup("DailyBonus_popup");
			DailyBonusPopup popupController = popup.GetComponent<DailyBonusPopup>();
			popupController.currentDay = consecutiveDays;
			_popupManager.AddPopup(popup);
		}

		complete(this);
		Destroy(this);
	}

	/// <summary>
	/// The failure is swallowed: the task reports complete rather than fail.
	/// </summary>
	private void onRemoteFail(object data) {
		complete(this);
		Destroy(this);
	}

}
