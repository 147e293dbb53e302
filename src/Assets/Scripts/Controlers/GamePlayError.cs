/*
 * On Awake, stores this object's TextMesh in a static field so other code can reach it.
 */
using UnityEngine;

public class GamePlayError : MonoBehaviour 
{
	
	public static TextMesh _error_Text;
	
	
	
	// Use this for initialization
	void Awake () 
	{
		_error_Text= gameObject.GetComponent <TextMesh> ();
	}
	
	
}
