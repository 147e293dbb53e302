/*
 * On Init, a SceneFadeTranstion present on the main object gets the current main camera as
 * nextCamera. That camera is disabled until the transition's fade-in finishes.
 */
using UnityEngine;

public class SceneCameraKeeper : BaseBehaviour {

	protected override void Init() {
		SceneFadeTranstion transition = _mainObject.GetComponent<SceneFadeTranstion>();
		if(transition != null) {
			transition.nextCamera = Camera.main;
			Camera.main.enabled = false;
		}
	}

}
