/*
 * Tints the material's _Color on tap begin and restores it on tap end or cancel, by subscribing to
 * a sibling Button's callbacks. The isDisable setter switches between the two shaders and removes
 * or adds those tint handlers. Awake sets it to false, which performs the first subscription.
 */
using UnityEngine;

public class ButtonSpriteShader : MonoBehaviour {
	
	public Shader normalShader;
	public Shader disableShader;
	
	public Color normalColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
	public Color clickColor = new Color(0.7f, 0.7f, 0.7f, 1.0f);
	
	private bool _isDisable;
	private Button _button;
	
	void Awake()
	{
		_button = gameObject.GetComponent<Button>();
		isDisable = false;
	}
	
	private void onStartClick(GameObject button)
	{	
		button.renderer.material.SetColor("_Color", clickColor);
	}
	
	private void onEndClick(GameObject button)
	{	
		button.renderer.material.SetColor("_Color", normalColor);
	}
	
	public bool isDisable
	{
		get
		{	
			return _isDisable;
		}
		
		set
		{	
			_isDisable = value;
			// Disabling takes effect only when a disable shader is assigned; otherwise the else
			// branch keeps the normal shader and the tint handlers.
			if(value && disableShader != null)
			{				
				gameObject.renderer.material.shader = disableShader;
				_button.onTapBegin -= onStartClick;
				_button.onTapCancel -= onEndClick;
				_button.onTapEnd -= onEndClick;
			}
			else
			{
				gameObject.renderer.material.shader = normalShader;
				// Resetting the tint here clears any click colour left from a press that was
				// interrupted by disabling.
				onEndClick(gameObject);
				
				_button.onTapBegin += onStartClick;
				_button.onTapCancel += onEndClick;
				_button.onTapEnd += onEndClick;
			}
		}
	}
	
}
