/*
 * Switches a booster icon between locked/unbought and usable looks. Lock swaps the shader and
 * shows the "lock" child, and Bought swaps the shader and hides the "button" child.
 */
using UnityEngine;

public class HUDBooster : MonoBehaviour {

	public Shader normalShader;
	public Shader grayShader;
	
	private bool _isLock = false;
	private bool _isBought = false;
	
	public bool Lock {
		get { return _isLock; }
		set {
			_isLock = value;			
			if (_isLock) {
				gameObject.renderer.material.shader = grayShader;
				gameObject.transform.FindChild("lock").gameObject.SetActive(true);
			} else {
				gameObject.renderer.material.shader = normalShader;
				// The tint is applied to this renderer's own material instance. When both setters
				// are used, the one called last decides the shader.
				gameObject.renderer.material.SetColor("_Color", new Color(0.5f, 0.5f, 0.5f, 1f));
				gameObject.transform.FindChild("lock").gameObject.SetActive(false);
			}
		}
	}
	
	public bool Bought {
		get { return _isBought; }
		set {
			_isBought = value;
			if (_isBought) {
				gameObject.renderer.material.shader = normalShader;
				gameObject.renderer.material.SetColor("_Color", new Color(0.5f, 0.5f, 0.5f, 1f));
				gameObject.transform.FindChild("button").gameObject.SetActive(false);
			} else {
				gameObject.renderer.material.shader = grayShader;
				gameObject.transform.FindChild("button").gameObject.SetActive(true);
			}
		}
	}
	
}
