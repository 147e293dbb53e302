/*
 * Swaps the renderer's main texture in response to a sibling Button's callbacks: click texture on
 * tap begin, idle texture on tap end or cancel. Textures are loaded once in Start from Resources
 * paths built from the root, the device graphic prefix, the sub-path and a name. InactiveButton
 * shows the disable texture. IgnotTouch pins the click look, and while it is set every idle or
 * disable change is skipped. currentStatus records the last state applied.
 */
using UnityEngine;

public class ButtonSprite : MonoBehaviour
{
	private Texture2D idleTexture;
	private Texture2D clickTexture;
	private Texture2D disableTexture;
	
	public string buttonRoot = "Graphics";
	public string buttonPath = "Popups";
	public string idleButtonName = "green_button_idle";
	public string clickButtonName = "green_button_click";
	public string disableButtonName = string.Empty;
	
	public bool _inactiveButton = false;
	
	public string currentStatus;
	public bool ignorTouch = false;
	
	private Button button;
	
	void Start()
	{
		button = gameObject.transform.GetComponent<Button>();
		button.onTapBegin += setClickState;
		// Lambdas are needed because setIdleState has an extra optional parameter, and a method
		// group cannot convert to Action<GameObject> that way.
		button.onTapEnd += go => setIdleState(go);
		button.onTapCancel += go => setIdleState(go);
		
		idleTexture = Resources.Load(createPath(idleButtonName), typeof(Texture2D)) as Texture2D;
		
		// Click and disable textures are optional. An empty name leaves the field null, and
		// setClickState then keeps whatever texture is showing.
		if(clickButtonName != string.Empty)
		{
			clickTexture = Resources.Load(createPath(clickButtonName), typeof(Texture2D)) as Texture2D;
		}
		
		if(disableButtonName != string.Empty)
		{
			disableTexture = Resources.Load(createPath(disableButtonName), typeof(Texture2D)) as Texture2D;
		}
		
		setIdleState(gameObject, true);
		// Applying the inspector value through the property means a true value needs a disable
		// texture, or Start throws.
		InactiveButton = _inactiveButton;
	}
	
	protected string createPath(string buttonName)
	{
		// With the defaults and a prefix of "hd", the idle path is
		// Graphics/hd/Popups/green_button_idle.
		return buttonRoot + "/" + DeviceSupportInfo.GraphicPrefix + "/" + buttonPath + "/" + buttonName;               
	}
	
	private void setIdleState(GameObject buttonSprite, bool init = false)
	{
		if(!ignorTouch)
		{
			buttonSprite.transform.renderer.material.mainTexture = idleTexture;
			currentStatus = "idle";
		}
	}
	
	private void setClickState(GameObject buttonSprite)
	{
		if(clickTexture)
		{
			buttonSprite.transform.renderer.material.mainTexture = clickTexture;
		}
		
		// The status becomes "click" even when no click texture exists and the image is unchanged.
		currentStatus = "click";
	}

	private void setDisableState(GameObject buttonSprite)
	{
		if(ignorTouch)
		{
			return;
		}
		
		// Unlike the click state, a missing disable texture is an error, because disabling has no
		// fallback image.
		if(disableTexture)
		{
			buttonSprite.transform.renderer.material.mainTexture = disableTexture;
		}
		else
		{
			throw new UnityException("disable texture is null");
		}
		
		currentStatus = "disable";
	}
	
	public bool InactiveButton
	{
		get
		{
			return _inactiveButton;
		}
		set
		{
			_inactiveButton = value;
			if(value == true)
			{
				setDisableState(gameObject);
			}
			else
			{
				setIdleState(gameObject);
			}
		}
	}

	
	/// <summary>
	/// true forces the click appearance and, through the ignorTouch checks, blocks later idle or
	/// disable changes; false clears the flag and restores idle.
	/// </summary>
	public bool IgnotTouch
	{
		set
		{
			ignorTouch = value;
			if(value == true)
			{
				setClickState(gameObject);
			}
			if(value == false)
			{
				setIdleState(gameObject);
			}
		}
	}
	
	protected void OnDestroy()
	{
		button = null;
		idleTexture = null;
		clickTexture = null;
		disableTexture = null;
	}
	
}
