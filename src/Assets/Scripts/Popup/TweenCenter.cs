/*
 * Shows the object instantly at the screen centre, keeping its own z, and hides it by deactivating
 * it. The object is activated first, so an inactive popup still appears.
 */
using UnityEngine;

public class TweenCenter : Tween 
{	
	public override void TweenIn ()
	{	
		gameObject.SetActive(true);
		
		float zPos = gameObject.transform.position.z;
		
		Vector3 center = Camera.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width/2, Screen.height/2, 0f));
		center.z = zPos;
		
		gameObject.transform.position = center;
	}
	
	public override void TweenOut()
	{		
		gameObject.SetActive(false);
	}
}
