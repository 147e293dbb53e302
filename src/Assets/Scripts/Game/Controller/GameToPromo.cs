/*
 * Switches to the Promo scene by queueing one non-additive SceneChange at index 0 and starting the
 * task manager. It then drops its reference and destroys itself.
 */
using UnityEngine;

public class GameToPromo : BaseBehaviour {

	private TaskManager _taskManager;
	
	protected override void Init() {
		_taskManager = _mainObject.GetComponent<TaskManager>();
	}
	
	public void Launch() {
		
		SceneChange nextScene = _mainObject.AddComponent<SceneChange>();
		
		nextScene.newScene = "Promo";
		
		_taskManager.AddTask(nextScene,0);
		
		_taskManager.StartTasks();
		_taskManager = null;
		Destroy(this);
	}
	
}
