using UnityEngine;

/// <summary>
/// Fades between scenes with an overlay object placed in front of a camera. TransitionIn puts a
/// transparent overlay on lastCamera and tweens its alpha to 1 with iTween. When that ends,
/// nextCamera is enabled, the overlay is destroyed and finishInHandler is raised. TransitionOut
/// puts an opaque overlay on nextCamera and tweens it to 0, then destroys it and raises
/// finishOutHandler. nextCamera must be set (for example by SceneCameraKeeper) before the fade-in
/// finishes and before TransitionOut.
/// </summary>
public class SceneFadeTranstion : MonoBehaviour, ITransition {

	public GameObject overlayPrefab;
	public float fadeTime = 0.3f;

	[HideInInspector]
	public Camera lastCamera;
	[HideInInspector]
	public Camera nextCamera;

	#region ITransition implementation

	public event OnTrasitionDelegate startInHandler;
	public event OnTrasitionDelegate finishInHandler;
	public event OnTrasitionDelegate startOutHandler;
	public event OnTrasitionDelegate finishOutHandler;

	void Awake() {
		if(overlayPrefab == null) {
			overlayPrefab = Resources.Load("Prefabs/overlay", typeof(GameObject)) as GameObject;
		}
		// Takes the first enabled camera at the moment the component is added, before any new
		// scene camera exists.
		lastCamera = Camera.allCameras[0];
	}

	void OnDestroy() {
		overlayPrefab = null;
		lastCamera = null;
		nextCamera = null;
	}

	public void TransitionIn() {
		if(startInHandler != null) startInHandler();

		GameObject overlay = Instantiate(overlayPrefab) as GameObject;
		overlay.SetActive(true);

		overlay.transform.parent = lastCamera.transform;
		// A local z of 1 puts the overlay one unit in front of the camera along its view axis.
		overlay.transform.localPosition = new Vector3(0f,0f,1f);
		// Starts fully transparent black, so the tween darkens the view to opaque.
		overlay.renderer.material.SetColor("_Color", new Color(0f,0f,0f,0f));

		// iTween calls transitionInFinish by name on this gameObject and passes the overlay, so
		// that exact instance can be destroyed.
		iTween.FadeTo(overlay,
		              iTween.Hash("time", fadeTime,
		            			 "alpha", 1f,
		            			 "oncomplete", "transitionInFinish",
		            			 "oncompleteparams", overlay,
		            			 "oncompletetarget", this.gameObject));
	}

	public void TransitionOut() {
		GameObject overlay = Instantiate(overlayPrefab) as GameObject;
		overlay.SetActive(true);

		overlay.transform.parent = nextCamera.transform;
		overlay.transform.localPosition = new Vector3(0f,0f,1f);
		overlay.renderer.material.SetColor("_Color", new Color(0f,0f,0f,1f));
		
		// Raised once the opaque overlay already covers the new camera, before it starts fading
		// away.
		if(startOutHandler != null) startOutHandler();
		
		iTween.FadeTo(overlay,
		              iTween.Hash("time", fadeTime,
		            			 "alpha", 0f,
		            			 "oncomplete", "transitionOutFinish",
		            			 "oncompleteparams", overlay,
		            			 "oncompletetarget", this.gameObject));
	}
	#endregion

	private void transitionInFinish(GameObject lastOverlay) {
		nextCamera.enabled = true;
		Destroy(lastOverlay);
		
		if(finishInHandler != null) finishInHandler();
	}

	private void transitionOutFinish(GameObject lastOverlay) {
		Destroy(lastOverlay);
		
		if(finishOutHandler != null) finishOutHandler();
	}
}
