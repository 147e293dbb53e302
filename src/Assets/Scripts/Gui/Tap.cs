/*
 * Fires onTap when the first touch both begins and ends on this object's collider. Each check
 * casts a ray from the main camera and compares the nearest hit with this collider. Any other
 * ending, or a cancelled touch, clears the pending start, so a drag that leaves the object does
 * not fire.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class Tap : MonoBehaviour {
	
	public LayerMask layer;
	
	private bool _start;
	
	public OnTapDelegate onTap;
	
	public delegate void OnTapDelegate();
	
	void Update()
	{	
		if(Input.touchCount == 0)
		{
			return;
		}
		
		// Only the first touch is tracked; other fingers are ignored.
		Touch touch = Input.touches[0];
		
		if(touch.phase == TouchPhase.Began)
		{			
			_start = checkCollision(touch.position);
		}
		
		if(touch.phase == TouchPhase.Ended)
		{
			if(_start == true && checkCollision(touch.position) == true)
			{
				call();
			}
			else
			{
				resetTouch();
			}
		}
	
		if(touch.phase == TouchPhase.Canceled)
		{
			resetTouch();
		}
	}
	
	void OnDestroy()
	{
		onTap = null;
	}
	
	protected bool checkCollision(Vector3 touch)
	{	
		Ray ray = Camera.mainCamera.ScreenPointToRay(touch);
		RaycastHit hit;
		
		bool response;
		
		// A zero mask means no layer was chosen, so the ray tests all layers. Because only the
		// nearest hit counts, a collider in front of this one blocks the tap.
		if(layer.value == 0)
		{
			response = Physics.Raycast(ray, out hit);
		}
		else
		{	
			response = Physics.Raycast(ray, out hit, Mathf.Infinity, layer);
		}
		
		if(response == true && hit.collider == gameObject.collider)
		{
			return true;
		}
		
		return false;
	}
	
	private void resetTouch()
	{
		_start = false;
	}
	
	private void call()
	{
		if(onTap != null)
		{
			onTap();
		}
	}
	
}
