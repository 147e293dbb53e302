/*
 * Clicking logs a message and loads the scene at build index 0.
 */
using UnityEngine;

public class GamePlayTryAginButton : MonoBehaviour {

	void OnMouseDown()
	{
        Debug.Log("SASA");
		Application.LoadLevel(0);
	}
}
