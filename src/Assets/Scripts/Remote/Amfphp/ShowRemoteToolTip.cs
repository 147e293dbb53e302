/*
 * Forwards presses on this object to _parent. A press begins a tooltip tap, and the first release
 * or pointer exit after it cancels the tap. isActive makes the cancel fire once per press.
 */
using UnityEngine;

public class ShowRemoteToolTip : MonoBehaviour {
	public HUDTooltip _parent = null;
	private bool isActive = false;
	
	void OnMouseDown() {
		_parent.onTapBegin(gameObject);
		isActive = true;
	}

	void OnMouseUp() {
		if (isActive) {
			_parent.onTapCancel(gameObject);
			isActive = false;
		}
	}

	void OnMouseExit() {
		if (isActive) {
			_parent.onTapCancel(gameObject);
			isActive = false;
		}
	}
}
