/*
 * Places the object at a fixed fraction of the screen in world space, using the main camera, which
 * must be orthographic. It then shifts the object by its half-size times the integer value of each
 * alignment enum. Awake measures the half-size and keeps the starting z. Refresh can be called
 * again to re-place the object, for example after the screen size changes.
 */
using UnityEngine;

public class OrthoAlignment : MonoBehaviour
{
	public float screenHeightProportion = 0.5f;
	public float screenWidthProportion = 0.5f;

	public bool isEdit;

	public vAligment verticalAlignment;
	public hAligment horizontalAlignment;

	private Camera _currentCamera;
	private Vector2 _currentPosition;
	private float _globalZ;

	private float _scaleX;
	private float _scaleY;
	
	void Awake()
	{
		_currentCamera = Camera.mainCamera;
		_globalZ = gameObject.transform.position.z;

		if(!_currentCamera.isOrthoGraphic)
		{
			throw new UnityException("Camera need to be ortho");	
		}

		// Half-extents come from renderer bounds, then collider bounds, and otherwise from half
		// the world scale.
		if(gameObject.renderer)
		{
			_scaleX = gameObject.renderer.bounds.extents.x;
			_scaleY = gameObject.renderer.bounds.extents.y;
		}
		else if(gameObject.collider)
		{
			_scaleX = gameObject.collider.bounds.extents.x;
			_scaleY = gameObject.collider.bounds.extents.y;
		}
		else
		{
			_scaleX =  gameObject.transform.lossyScale.x / 2f;
			_scaleY = gameObject.transform.lossyScale.y /2f;
		}

		Refresh();
	}

    public void Refresh()
	{
		_currentPosition = _currentCamera.ScreenToWorldPoint(new Vector2(Screen.width * screenWidthProportion, Screen.height * screenHeightProportion));
		
		// On a 1024-wide screen with proportion 0.5, the anchor is screen x 512. Each unit of the
		// horizontal enum's integer value adds one half-width _scaleX to it.
		gameObject.transform.position = new Vector3( _currentPosition.x + (int)horizontalAlignment * _scaleX, _currentPosition.y  + (int)verticalAlignment * _scaleY, _globalZ);
	}

}
