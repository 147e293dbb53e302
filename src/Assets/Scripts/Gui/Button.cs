/*
 * Turns touch-began and touch-ended notifications into three callbacks, each passed this
 * GameObject; an end with buttonHit false is reported as a cancel rather than a tap.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(BoxCollider))]

public class Button : MonoBehaviour
{
	public Action<GameObject> onTapBegin;
	public Action<GameObject> onTapEnd;
	public Action<GameObject> onTapCancel;
	
	protected void Awake()
	{
		// Subscribing the overridable hooks here gives each delegate a handler before any touch
		// arrives, so the calls below need no null check.
		onTapBegin += begin;
		onTapEnd += end;
		onTapCancel += cancel;
	}
	
	protected void OnDestroy()
	{
		onTapBegin = null;
		onTapEnd = null;
		onTapCancel = null;
	}
	
	public void onTouchBegan()
	{
		onTapBegin(gameObject);
	}
	
	public void onTouchEnded(bool buttonHit)
	{
		if(buttonHit)
		{
			onTapEnd(gameObject);
		}
		else
		{
			onTapCancel(gameObject);
		}
	}
	
	protected virtual void begin(GameObject button)
	{
	}
	
	protected virtual void end(GameObject button)
	{
	}
	
	protected virtual void cancel(GameObject button)
	{
	}
	
}
