/*
 * Shows one of three end-of-level messages by activating its object together with the shared fade
 * plane. Nothing here hides them again.
 */
using UnityEngine;

public class GamePlayEndMessageController : MonoBehaviour {

	public GameObject fadePlane;
	
	public GameObject noBubblesObject;
	public GameObject disasterObject;
    public GameObject noStarsObject;
	
	public void ShowNoBubllesMessage()
	{
		noBubblesObject.SetActive (true);
		fadePlane.SetActive (true);
	}
	
	public void ShowDisasterMessage()
	{
		disasterObject.SetActive(true);
		fadePlane.SetActive (true);
	}

    public void ShowNoStarsMessage()
    {
        noStarsObject.SetActive(true);
        fadePlane.SetActive(true);
    }
}
