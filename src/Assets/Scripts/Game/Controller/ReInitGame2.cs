/*
 * Like ReInitGame, but it checks the user first and skips gifts and random friends. Loader, user
 * check, Facebook check, game init, game setup, a non-additive Map load and start popups are
 * queued at indices 0 to 6.
 */
using UnityEngine;

public class ReInitGame2 : BaseBehaviour {
	
	private TaskManager _taskManager;
	/// <summary>
	/// When false, the component survives Launch and can be launched again.
	/// </summary>
	public bool destroyOnFinish = true;
	
	protected override void Init() {
		_taskManager = _mainObject.GetComponent<TaskManager>();
	}
	
	public void Launch() {
		SceneChange loader = _mainObject.AddComponent<SceneChange>();
		SceneChange nextScene = _mainObject.AddComponent<SceneChange>();
		CheckUserRemote checkUser = _mainObject.AddComponent<CheckUserRemote>();
		CheckFacebook facebookCheck = _mainObject.AddComponent<CheckFacebook>();
		InitGameRemote initGame = _mainObject.AddComponent<InitGameRemote>();
		SetupGameRemote setupGame = _mainObject.AddComponent<SetupGameRemote>();
		StartPopups startPopups = _mainObject.AddComponent<StartPopups>();
		
		loader.newScene = "Loader";
		nextScene.newScene = "Map";
		nextScene.additively = false;
		
		_taskManager.AddTask(loader,0);
		_taskManager.AddTask(checkUser, 1);
		_taskManager.AddTask(facebookCheck, 2);
		_taskManager.AddTask(initGame, 3);
		_taskManager.AddTask(setupGame, 4);

		_taskManager.AddTask(nextScene,5);
		_taskManager.AddTask(startPopups, 6);
		
		_taskManager.StartTasks();
		
		if(destroyOnFinish) Destroy(this);
	}
}
