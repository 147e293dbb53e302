/*
 * Clicking this object hides both the parent panel and the fade overlay.
 */
using UnityEngine;

public class GamePlayBuyBubbles : MonoBehaviour {

	public int bubblesToBuy;
    public GameObject parent;
    public GameObject fade;
	
	void OnMouseDown()
    {
        parent.SetActive(false);
         fade.SetActive(false);
    }
}
