/*
 * Base for popup transitions. TweenIn and TweenOut do nothing unless overridden, and tweenTime
 * gives subclasses a duration.
 */
using UnityEngine;

public class Tween : MonoBehaviour 
{	
	public float tweenTime = 0.5f;
	
	public virtual void TweenIn()
	{
		
	}
	
	public virtual void TweenOut()
	{
		
	}
}
