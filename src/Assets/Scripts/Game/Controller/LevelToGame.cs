/*
 * Queues the move into a game: the Loader scene first, then a lives task, then an additive Game
 * scene load. Launch destroys the component, and Clean releases the cached task manager and game
 * model.
 */
using UnityEngine;

public class LevelToGame : BaseBehaviour {

	private TaskManager _taskManager;
	private GameModel _gameModel;
	
	protected override void Init() {
		_taskManager = _mainObject.GetComponent<TaskManager>();
		_gameModel = _mainController.GetModel("Game") as GameModel;
	}

	protected override void Clean() {
		_taskManager = null;
		_gameModel = null;
	}
	
	public void Launch() {
		
		SceneChange loader = _mainObject.AddComponent<SceneChange>();
		SceneChange nextScene = _mainObject.AddComponent<SceneChange>();
		
		loader.newScene = "Loader";
		nextScene.newScene = "Game";
		nextScene.additively = true;

		_taskManager.AddTask(loader, 0);
		// With free lives left (freeLives > 0) GetLivesRemote fills slot 1; at zero or below,
		// RemoteLifeRemote is not used and RemoveLifeRemote takes that same slot.
		if(_gameModel.freeLives > 0) {
			_taskManager.AddTask(_mainObject.AddComponent<GetLivesRemote>(),1);
		} else {
			_taskManager.AddTask(_mainObject.AddComponent<RemoveLifeRemote>(),1);
		}
		_taskManager.AddTask(nextScene,2);
		
		_taskManager.StartTasks();
		Destroy(this);
	}
}
