/*
 * Scales the object from 5% of its Awake-time scale up to that scale on TweenIn, and back down to
 * 5% on TweenOut. Both use iTween over tweenTime. The shrunken state forces z scale to 1. TweenOut
 * only shrinks the object and does not deactivate it.
 */
using UnityEngine;

public class TweenScale1 : Tween 
{	
	private Vector3 _initScale; 
	
	void Awake()
	{	
		// The captured scale is the target, so the object must have its full size when it wakes.
		_initScale = gameObject.transform.localScale;
	}
	
	public override void TweenIn ()
	{
		gameObject.transform.localScale = new Vector3(_initScale.x * 0.05f, _initScale.y * 0.05f, 1f);
		
		iTween.ScaleTo(gameObject, _initScale, tweenTime);
	}
	
	public override void TweenOut()
	{
		iTween.ScaleTo(gameObject, new Vector3(_initScale.x * 0.05f, _initScale.y * 0.05f, 1f), tweenTime);
	}
	
}
