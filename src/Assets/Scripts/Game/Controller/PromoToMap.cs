/*
 * Leaves the promo by queueing the Loader scene, a lives fetch, an additive Map load and an invite
 * check at indices 0 to 3, then starts the task manager and destroys itself.
 */
using UnityEngine;

public class PromoToMap : BaseBehaviour {

	private TaskManager _taskManager;

	protected override void Init() {
		_taskManager = _mainObject.GetComponent<TaskManager>();
	}

	public void Launch() {

		SceneChange loader = _mainObject.AddComponent<SceneChange>();
		SceneChange nextScene = _mainObject.AddComponent<SceneChange>();
		GetLivesRemote getLives = _mainObject.AddComponent<GetLivesRemote>();
		CheckInvites checkInvites = _mainObject.AddComponent<CheckInvites>();

		loader.newScene = "Loader";
		nextScene.newScene = "Map";
		// Additive, so the Map load uses SceneFadeTranstion after Loader is in place.
		nextScene.additively = true;
		
		_taskManager.AddTask(loader, 0);
		_taskManager.AddTask(getLives,1);
		_taskManager.AddTask(nextScene,2);
		_taskManager.AddTask(checkInvites, 3);

		_taskManager.StartTasks();
		Destroy(this);
	}
}
