/*
 * When the mouse or touch is released over this object's collider, one invite slot of the linked
 * UnlockAreaPopup is bought.
 */
using UnityEngine;

public class UnlockSingleAreaSlot : MonoBehaviour {

	public UnlockAreaPopup _unlockPopup;

	// Use this for initialization
	void Start () {
	
	}
	
	void OnMouseUp () {
		gameObject.collider.enabled = false;			//once
		_unlockPopup.BuySingleSlot();		
	}
	
}
