using UnityEngine;

/// <summary>
/// A selectable shop slot whose check mark follows the active flag. Tapping an inactive slot
/// activates it and sends an "updateSlot" message with this GameObject to the parent; tapping an
/// active slot does nothing.
/// </summary>
public class ShopSlotActions : BaseBehaviour {
	public GameObject _checkMark;
	private Tap _slot;
	public bool active = false;
	
	// Use this for initialization
	protected override void Init () {
		_slot = gameObject.GetComponent<Tap>();
		//all described slots
		_slot.onTap += setSlot;
		
		// A slot already active at Init notifies its parent right away.
		if (active) {
			activeSlot();
		} else {
			inactiveSlot();
		}
	}
	//behavior of the sots
	private void setSlot() {
		
		if (active == false) {
			activeSlot();
		}
	}
	
	public void activeSlot() {
		active = _checkMark.renderer.enabled = true;
		gameObject.transform.parent.SendMessage("updateSlot", gameObject);
	}
	
	public void inactiveSlot() {
		// Unlike activeSlot, this sends no message to the parent.
		active = _checkMark.renderer.enabled = false;
	}
}
