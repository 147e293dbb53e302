/*
 * Sets this object's TextMesh once, at start, to the static gameplay multiplier.
 */
using UnityEngine;

public class FxBubbleDestroyText : MonoBehaviour
{
	private TextMesh infoText;
	
	void Start ()
    {
		infoText = gameObject.GetComponent <TextMesh>();
		infoText.text = GamePlayUserData._actualGameplayMultiplier.ToString ();
    }
}
