/*
 * A task that calls PopupManager.StartPopups, then reports completion at once and destroys itself.
 * complete must have a listener.
 */
using UnityEngine;

public class StartPopups : BaseBehaviour, ITask {

	private PopupManager _popup;

	public event OnTaskDelegate complete;
	public event OnTaskDelegate fail;

	protected override void Init() {
		_popup = _mainObject.GetComponent<PopupManager>();
	}

	public void Execute() {
		_popup.StartPopups();
		complete(this);
		Destroy(this);
	}
}
