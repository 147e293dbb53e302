/*
 * Slides the object between a point just beyond one screen edge and the screen centre, using
 * relative iTween moves of tweenTime. Both points are recalculated on each call from the main
 * camera and the current z. TweenOut moves by the reverse offset from wherever the object is, so
 * it ends off-screen only if it starts at the centre.
 */
using UnityEngine;

public class TweenMove : Tween 
{	
	public TweenDirection direction = TweenDirection.top;
	
	public override void TweenIn ()
	{
		gameObject.transform.position = calcualteInitPosition();
		
		// If the top edge maps to world y 5, the centre to y 0, and the scale y is 2, the object
		// starts at y 6 and moves by (0, −6, 0).
		iTween.MoveBy(gameObject, calculateFinalPosition()-  calcualteInitPosition(), tweenTime);
	}
	
	public override void TweenOut()
	{			
		iTween.MoveBy(gameObject, calcualteInitPosition() - calculateFinalPosition(), tweenTime);
	}
	
	
	private Vector3 calcualteInitPosition()
	{
		float zPos = gameObject.transform.position.z;
		
		Vector3 scale = gameObject.transform.lossyScale;
		
		Vector3 from = Vector3.zero;
		
		Camera camera = Camera.mainCamera;
		
		if(direction == TweenDirection.top)
		{
			from = camera.ScreenToWorldPoint(new Vector3(Screen.width/2, Screen.height, 0));
			// Pushing by half the world scale places the object's centre one half-size beyond the
			// edge. This hides it fully only when the scale matches its world size.
			from.y += scale.y /2;
		}
		else if(direction == TweenDirection.bottom)
		{
			from = camera.ScreenToWorldPoint(new Vector3(Screen.width/2, 0, 0));
			from.y -= scale.y /2;
		}
		else if(direction == TweenDirection.left)
		{
			from = camera.ScreenToWorldPoint(new Vector3(0, Screen.height/2, 0));
			from.x -= scale.x /2;
		}
		else if(direction == TweenDirection.right)
		{
			from = camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height/2, 0));
			from.x += scale.x/2;
		}
		
		from.z = zPos; 
		
		return from;
	}
	
	private Vector3 calculateFinalPosition()
	{
		float zPos = gameObject.transform.position.z;
		
		Vector3 to = Camera.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width/2, Screen.height/2, 0f));
		to.z = zPos;
		
		return to;
	}
	
}
