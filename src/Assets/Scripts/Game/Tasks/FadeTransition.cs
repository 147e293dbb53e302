/*
 * Covers the scene with a black overlay that iTween fades over 0.3 seconds: TransitionIn raises
 * its alpha from 0 to 1, and TransitionOut lowers a new overlay from 1 to 0. Each direction fires
 * its start event before the fade, and fires its finish event when iTween calls the named finish
 * method on this object. Only the out direction destroys its overlay.
 */
using UnityEngine;

public class FadeTransition : MonoBehaviour, ITransition {

	public event OnTrasitionDelegate startInHandler;
	public event OnTrasitionDelegate finishInHandler;
	public event OnTrasitionDelegate startOutHandler;
	public event OnTrasitionDelegate finishOutHandler;

	public void TransitionIn() {
		if(startInHandler != null) startInHandler();

		fade(0f, 1f, "transitionInFinish");
	}

	public void TransitionOut() {
		if(startOutHandler != null) startOutHandler();

		fade(1f, 0f, "transitionOutFinish");
	}

	// the overlay sits on the scene's camera, so the old scene takes its black overlay away when it unloads
	private void fade(float fromAlpha, float toAlpha, string finish) {
		GameObject overlay = Instantiate(Resources.Load("Prefabs/overlay", typeof(GameObject))) as GameObject;
		overlay.SetActive(true);

		overlay.transform.parent = Camera.main.transform;
		// This centres the overlay on the camera, one unit ahead of it.
		overlay.transform.localPosition = new Vector3(0f,0f,1f);
		overlay.renderer.material.SetColor("_Color", new Color(0f,0f,0f,fromAlpha));

		iTween.FadeTo(overlay,
		              iTween.Hash("time", 0.3f,
		            			 "alpha", toAlpha,
		            			 "oncomplete", finish,
		            			 "oncompleteparams", overlay,
		            			 "oncompletetarget", this.gameObject));
	}

	private void transitionInFinish(GameObject overlay) {
		if(finishInHandler != null) finishInHandler();
	}

	private void transitionOutFinish(GameObject overlay) {
		Destroy(overlay);

		if(finishOutHandler != null) finishOutHandler();
	}
}
