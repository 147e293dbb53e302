/*
 * Declares four parameterless callback slots for the start and finish of a popup's in and end
 * phases.
 */
using UnityEngine;

public class PopupDelegate : MonoBehaviour
{	
	public delegate void OnPopupState();
	
	public OnPopupState onPopupStartIn;
	public OnPopupState onPopupStartEnd;
	
	public OnPopupState onPopupFinishIn;
	public OnPopupState onPopupFinishEnd;
}
