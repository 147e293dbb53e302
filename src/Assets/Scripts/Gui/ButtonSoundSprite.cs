/*
 * Gives a Button two looks, sound on and sound off, each with an idle and a pressed texture loaded
 * from Resources in Awake. Setting isMute shows the idle texture of the chosen state. It also
 * rewires the Button's tap-begin, tap-end and tap-cancel events, so a press previews the opposite
 * state, a release shows it and a cancel restores the current one. Awake must run before the
 * setter is used, because the setter needs the cached Button and textures.
 */
using UnityEngine;

[RequireComponent(typeof(Button))]
public class ButtonSoundSprite : MonoBehaviour
{
    public string assetsRoot = "Graphics";
    public string assetsPath = string.Empty;
    public string turnOnIdle;
    public string turnOnClick;
    public string turnOffIdle;
    public string turnOffClick;
	
	public bool isMultiResolutionSupport = true;

    private Texture2D _onIdle;
    private Texture2D _onClick;
    private Texture2D _offIdle;
    private Texture2D _offClick;

    private Button _button;
    private bool _isMute;

    private void Awake()
    {
        // With "as Texture2D", a missing asset or one that is not a texture yields null.
        _onIdle = Resources.Load(createPath(turnOnIdle), typeof(Texture2D)) as Texture2D;
        _onClick = Resources.Load(createPath(turnOnClick), typeof(Texture2D)) as Texture2D;

        _offIdle = Resources.Load(createPath(turnOffIdle), typeof(Texture2D)) as Texture2D;
        _offClick = Resources.Load(createPath(turnOffClick), typeof(Texture2D)) as Texture2D;
        _button = gameObject.GetComponent<Button>();
        // Goes through the setter, so the unmuted handlers get subscribed and the on-idle texture
        // is shown; it needs _button from the line above.
        isMute = false;
    }

    /// <summary>
    /// Joins the root, an optional device prefix, an optional subfolder and the asset name. For
    /// example, root "Graphics", assetsPath "Buttons" and asset "on", with multi-resolution off,
    /// give "Graphics/Buttons/on".
    /// </summary>
    private string createPath(string assetName)
    {
        string lPath = assetsRoot;
		if (isMultiResolutionSupport) {
			lPath += "/" + DeviceSupportInfo.GraphicPrefix;
		}
        if (assetsPath != string.Empty)
        {
            lPath += "/" + assetsPath;
        }
        return lPath + "/" + assetName;
    }

    void startOn(GameObject button)
    {
        button.renderer.material.mainTexture = _offClick;
    }

    void endOn(GameObject button)
    {
        button.renderer.material.mainTexture = _onIdle;
    }

    void startOff(GameObject button)
    {
        button.renderer.material.mainTexture = _onClick;
    }

    void endOff(GameObject button)
    {
        button.renderer.material.mainTexture = _offIdle;
    }

    public bool isMute
    {
        get { return _isMute; }
        set
        {
            _isMute = value;
            // The other state's handlers are removed before the new ones are added, so repeated
            // toggles never leave both sets or duplicates subscribed; removing a handler that was
            // never added has no effect.
            if (_isMute)
            {
                gameObject.renderer.material.mainTexture = _offIdle;
                _button.onTapBegin -= startOn;
                _button.onTapEnd -= endOff;
                _button.onTapCancel -= endOn;
                _button.onTapBegin += startOff;
                _button.onTapEnd += endOn;
                _button.onTapCancel += endOff;
            }
            else
            {
                gameObject.renderer.material.mainTexture = _onIdle;
                _button.onTapBegin -= startOff;
                _button.onTapEnd -= endOn;
                _button.onTapCancel -= endOff;
                _button.onTapBegin += startOn;
                _button.onTapEnd += endOff;
                _button.onTapCancel += endOn;
            }
        }
    }
}
