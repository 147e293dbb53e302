/*
 * Routes single-finger touches to Button components. On touch-began it raycasts from the camera,
 * records the object hit if it has a Button and stamps the time, then calls onTouchBegan. On
 * touch-ended it reports a hit only when the finger lifts over the same object within 0.4 seconds;
 * otherwise it reports onTouchEnded(false). A cancelled touch also reports false. Either way the
 * recorded object is cleared.
 */
using UnityEngine;

public class ButtonManager : MonoBehaviour
{	
	public float pressTime = 0.25f;
	private float newPreesTime = 0.4f;
	
	private GameObject _currentButton;
	
	private float _registerTime;
	
	void Awake()
	{
		_currentButton = null;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		// Touches are ignored while more than one finger is down, so a second finger never starts
		// or ends a press.
		if(Input.touchCount == 1)
		{
			Touch touch = Input.touches[0]; 
	
			if(touch.phase == TouchPhase.Began)
			{
				begin(touch.position);
			}
		
			if(touch.phase == TouchPhase.Ended)
			{
				end(touch.position);
			}
		
			if(touch.phase == TouchPhase.Canceled)
			{
				cancel();				
			}
		}	
	}
	
	private void registerTime()
	{	
		_registerTime = Time.time;
	}
	
	private void begin(Vector3 position)
	{
		_currentButton = getTouchedObject(position);
		if(_currentButton != null)
		{	
			registerTime();
			
			_currentButton.GetComponent<Button>().onTouchBegan();	
		}
	}
	
	private void end(Vector3 position)
	{	
		GameObject tmp = getTouchedObject(position);
		
		if(_currentButton != null)
		{
			// A press at t = 1.0 released at 1.3 on the same button counts as a tap. Released at
			// 1.5, it is reported as not hit, even though the finger is still on the button.
			if(tmp == _currentButton && Time.time - _registerTime < newPreesTime)
			{
				_currentButton.GetComponent<Button>().onTouchEnded(true);
			}
			else 
			{
				_currentButton.GetComponent<Button>().onTouchEnded(false);
			}
		}
		
		_currentButton = null;
	}
	
	private void cancel()
	{
		if(_currentButton != null)
		{
			_currentButton.GetComponent<Button>().onTouchEnded(false);
			
			_currentButton = null;
		}
	}
	
	private GameObject getTouchedObject(Vector3 position)
	{	
		// Falls back to the first camera when there is no main camera.
		Camera camera = Camera.mainCamera;
		
		if(camera == null)
		{	
			camera = Camera.allCameras[0];
		}
		
		if(camera == null)
		{
			return null;
		}
		
		Ray ray = camera.ScreenPointToRay(position);
		RaycastHit hit;
		
		if(Physics.Raycast(ray, out hit, Mathf.Infinity) && hit.collider != null)
		{	
			// Only the nearest hit counts, so a collider without a Button in front of a button
			// blocks it.
			if(hit.collider.gameObject.GetComponent<Button>() != null)
			{
				return hit.collider.gameObject;
			}
			
			return null;
		}
		
		return null;
	}
	
}
