/*
 * On its first collision with a bubble, copies that bubble's shared material and removes its own
 * component, so the colour is taken once.
 */
using UnityEngine;

public class Special_ColorBubble : MonoBehaviour {
	
	private bool isActivate = true;
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	
	
	void OnCollisionEnter(Collision collision) 
	{
		if(isActivate && collision.gameObject.tag == "bubble" )
		{
			renderer.sharedMaterial = collision.gameObject.renderer.sharedMaterial;
			
			Destroy (gameObject.GetComponent<Special_ColorBubble>());
			
			isActivate = false;
		}
		
	}
}
