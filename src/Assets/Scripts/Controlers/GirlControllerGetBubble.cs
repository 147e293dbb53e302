/*
 * Clicking this collider takes the girl's extra bubble through GetExtraBubble.
 */
using UnityEngine;

public class GirlControllerGetBubble : MonoBehaviour
{
    public GirlControler _girlControler;
	// Use this for initialization
	void Start () {
	
	}
	

    void OnMouseDown()
    {
        _girlControler.GetExtraBubble();
    }
}
