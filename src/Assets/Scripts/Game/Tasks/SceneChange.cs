/*
 * One task that switches to newScene. Execute disables buttons, attaches a FadeTransition (or a
 * SceneFadeTranstion when additively is set) and hands it to the scene manager. When the
 * transition raises finishOutHandler, clearTransition reports completion, re-enables buttons and
 * destroys the transition and this component.
 */
using UnityEngine;

public class SceneChange : BaseBehaviour, ITask {

	[HideInInspector]
	public string newScene;
	private SceneManager _sceneManager;
	private ButtonManager _buttonManager;
	private ITransition _transition;
	public bool additively = false;

	public event OnTaskDelegate complete;
	public event OnTaskDelegate fail;
	
	protected override void Init() {
		_sceneManager = _mainController.GetController(BubbleConsts.SCENE_MANAGER) as SceneManager;
		_buttonManager = _mainObject.GetComponent<ButtonManager>();
	}

	protected override void Clean() {
		_sceneManager = null;
		_buttonManager = null;
	}
	
	public void Execute() {
		// Buttons stay disabled from here until the fade-out ends in clearTransition.
		_buttonManager.enabled = false;
		if(additively) {
			_transition = _mainObject.AddComponent<SceneFadeTranstion>();
			_sceneManager.ChangeSceneAdditively(newScene, _transition);
		} else {
			_transition = _mainObject.AddComponent<FadeTransition>();
			_sceneManager.ChangeScene(newScene, _transition);
		}
		// Completion is signalled only when the fade-out finishes, not when the scene manager call
		// returns.
		_transition.finishOutHandler += clearTransition;
	}
	
	/// <summary>
	/// The null check lets the task run outside a task manager. The transition is cast to
	/// MonoBehaviour because ITransition itself cannot be passed to Destroy.
	/// </summary>
	private void clearTransition() {
		if(complete != null) {
			complete(this);
		}
		_buttonManager.enabled = true;
		Destroy(_transition as MonoBehaviour);
		Destroy(this);
	}
}
