/*
 * Shows a delayed tooltip while a button is held and fades it out when the tap ends, is cancelled,
 * or the pointer leaves. The isDisable property adds or removes the handlers on the button's tap
 * events. onTapBegin schedules showTooltip, which builds the tooltip from a prefab under this
 * object. The flag _ignorTooltip stops a scheduled show once the tap is over. hide fades the
 * tooltip out, and hideEnd, called when the fade completes, destroys it.
 */
using UnityEngine;
using System;

public class HUDTooltip : MonoBehaviour {
    public GameObject toolTipPrefab;
    public string description = "description";
    public Vector3 offset = Vector3.zero;
    public int fontSize = 30;
    public float tooltipDelayTime = 0.2f;
    private bool _isDisable;
    private GameObject _tooltip;
    public Button _button;
    /// <summary>
    /// Set when the tap ends, is cancelled or the pointer exits, so that a delayed showTooltip
    /// running afterwards does nothing. onTapBegin clears it.
    /// </summary>
    private bool _ignorTooltip;
    /// <summary>
    /// Only read in the Loader scene, to choose between the title layout and the description
    /// layout.
    /// </summary>
    public bool isTitle;

    private void Awake() {
        if(_button == null){
            _button = this.gameObject.GetComponent<Button>();
        }

        // Set through the property so that the button's tap events get subscribed. This needs
        // _button to be found first.
        isDisable = false;
    }

    private void OnDestroy(){
        // Has to come before _button is cleared, because the setter unsubscribes from _button.
        isDisable = true;
        _button = null;
        if(_tooltip){
            StopAllCoroutines();
            Destroy(_tooltip);
            _tooltip = null;
        }
    }

    public void onTapBegin(GameObject button){
        // don't show tooltips if ignored, which is done if the user clicks the button
        _ignorTooltip = false;
        // Invoke calls showTooltip by name after the delay. A tap shorter than tooltipDelayTime
        // ends up ignored and shows nothing.
        Invoke("showTooltip", tooltipDelayTime);
    }

    private void OnMouseExit() {
        if(_tooltip != null && !_ignorTooltip){
            _ignorTooltip = true;
            hide();
        }
    }

    /// <summary>
    /// Creates a tooltip window and begin the fade in
    /// </summary>
    private void showTooltip(){
        string title = string.Empty;
        string text = string.Empty;
        // Skipped if a tooltip already exists or the tap is already over.
        if(_tooltip == null && !_ignorTooltip){
            int titleIndex = description.IndexOf("\n");
            if(titleIndex != -1){
                title = description.Substring(0, titleIndex);
                // Since title.Length equals titleIndex, this takes everything from the newline to
                // the end. For example, "Title\nBody" gives the title "Title" and the text
                // "\nBody", which keeps the leading newline.
                text = description.Substring(titleIndex, description.Length - title.Length);
            }
            _tooltip = Instantiate(toolTipPrefab) as GameObject;
            _tooltip.transform.parent = this.gameObject.transform;
            _tooltip.transform.localPosition = offset;
            // A two-part description fills both text meshes, each wrapped at 35 characters.
            if(titleIndex != -1){
                _tooltip.transform.FindChild("title").gameObject.renderer.enabled = true;
                _tooltip.transform.FindChild("title").GetComponent<TextMesh>().fontSize = fontSize;
                    _tooltip.transform.FindChild("title").GetComponent<TextMesh>().text = ConversionUtils.lineWrap(title,35,true);
                _tooltip.transform.FindChild("description").GetComponent<TextMesh>().fontSize = fontSize;
                    _tooltip.transform.FindChild("description").GetComponent<TextMesh>().text = ConversionUtils.lineWrap(text,35,true);
            }else{
                // With no newline in the Loader scene, a non-title tooltip shows the text as a
                // title lowered by 0.35. A title tooltip does the same only on an unlocked
                // HUDBooster, and otherwise uses the description mesh. In other scenes the title
                // is hidden and the text goes in the description.
                if(Application.loadedLevelName =="Loader"){
                    if(!isTitle){
                        _tooltip.transform.FindChild("title").gameObject.renderer.enabled = true;
                        _tooltip.transform.FindChild("title").GetComponent<TextMesh>().fontSize = fontSize;
                        _tooltip.transform.FindChild("title").GetComponent<TextMesh>().text = ConversionUtils.lineWrap(description,35,true);
                        _tooltip.transform.FindChild("description").GetComponent<TextMesh>().text =  string.Empty ;
                        _tooltip.transform.FindChild("title").transform.localPosition = _tooltip.transform.FindChild("title").transform.localPosition - new Vector3(0,0.35f,0);
                    }else{
                        HUDBooster booster;
                        if((booster = gameObject.GetComponent<HUDBooster>())){
                            if(!booster.Lock){
                                _tooltip.transform.FindChild("title").gameObject.renderer.enabled = true;
                                _tooltip.transform.FindChild("title").GetComponent<TextMesh>().fontSize = fontSize;
                                _tooltip.transform.FindChild("title").GetComponent<TextMesh>().text = ConversionUtils.lineWrap(description,35,true);
                                _tooltip.transform.FindChild("description").GetComponent<TextMesh>().text =  string.Empty ;
                                _tooltip.transform.FindChild("title").transform.localPosition = _tooltip.transform.FindChild("title").transform.localPosition - new Vector3(0,0.35f,0);
                            }else{
                                _tooltip.transform.FindChild("description").gameObject.renderer.enabled = true;
                                _tooltip.transform.FindChild("description").GetComponent<TextMesh>().fontSize = fontSize;
                                _tooltip.transform.FindChild("description").GetComponent<TextMesh>().text = ConversionUtils.lineWrap(description,35,true);
                                _tooltip.transform.FindChild("title").GetComponent<TextMesh>().text = string.Empty;
                            }
                        }else{
                            _tooltip.transform.FindChild("description").gameObject.renderer.enabled = true;
                            _tooltip.transform.FindChild("description").GetComponent<TextMesh>().fontSize = fontSize;
                            _tooltip.transform.FindChild("description").GetComponent<TextMesh>().text = ConversionUtils.lineWrap(description,35,true);
                            _tooltip.transform.FindChild("title").GetComponent<TextMesh>().text = string.Empty ;
                        }
                    }
                }else{
                    _tooltip.transform.FindChild("title").gameObject.renderer.enabled = false;
                    _tooltip.transform.FindChild("description").GetComponent<TextMesh>().fontSize = fontSize;
                    _tooltip.transform.FindChild("description").GetComponent<TextMesh>().text = ConversionUtils.lineWrap(description,35,true);
                }
            }
            // Fades in from alpha 0 over 0.05 seconds.
            iTween.FadeFrom(_tooltip,0,0.05f);
        }
    }

    private void onTapEnd(GameObject button) {
        _ignorTooltip = true;
        hide();
    }

    public void onTapCancel(GameObject button) {
        _ignorTooltip = true;
        hide();
    }

    private void hide(){
        if(_tooltip){
            // Fades to alpha 0 over 0.25 seconds. iTween then calls hideEnd by name on this
            // object, which destroys the tooltip.
            iTween.FadeTo(_tooltip, iTween.Hash("time", 0.25f, "alpha", 0f, "oncomplete", "hideEnd", "oncompletetarget", gameObject));
        }
    }
    private void hideEnd(){
        Destroy(_tooltip);
        _tooltip = null;
    }

    /// <summary>
    /// The setter always removes the three handlers before adding them back, so enabling more than
    /// once never subscribes twice.
    /// </summary>
    public bool isDisable{
        get{
            return _isDisable;
        }set{
            _isDisable = value;
            _button.onTapBegin -= onTapBegin;
            _button.onTapEnd -= onTapEnd;
            _button.onTapCancel -= onTapCancel;
            if(!_isDisable){
                _button.onTapBegin += onTapBegin;
                _button.onTapEnd += onTapEnd;
                _button.onTapCancel += onTapCancel;
            }
        }
    }

}
