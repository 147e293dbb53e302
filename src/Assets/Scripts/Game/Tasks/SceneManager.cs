using System.Collections;
using UnityEngine;

public class SceneManager : MonoBehaviour {

	public void ChangeScene(string name, ITransition transition) {
		transition.finishInHandler += delegate() {
			Application.LoadLevel(name);
			StartCoroutine(transitionOut(transition));
		};
		transition.TransitionIn();
	}

	// the scene comes in under the transition: its SceneCameraKeeper hands over the next camera before TransitionIn ends
	public void ChangeSceneAdditively(string name, ITransition transition) {
		transition.finishInHandler += transition.TransitionOut;
		transition.TransitionIn();
		Application.LoadLevelAdditive(name);
	}

	private IEnumerator transitionOut(ITransition transition) {
		// the level is loaded at the end of the frame
		yield return null;
		transition.TransitionOut();
	}
}
