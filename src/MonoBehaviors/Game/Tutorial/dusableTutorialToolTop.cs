/*
 * Clicking this object turns off its own collider and deactivates every tooltip in the linked
 * TitorialToolTips.
 */
using UnityEngine;

public class dusableTutorialToolTop : MonoBehaviour {
	
	public TitorialToolTips _tooltip;

	void OnMouseDown(){
		collider.enabled = false;
		
		foreach (GameObject _child in _tooltip.Tooltips) {
			_child.SetActive(false);
		}
	}
	
}
