/*
 * Queues the scene switch out of a game. Users past level 5 who have not seen the promotion go to
 * Promo. Everyone else goes through Loader, a lives fetch, an additive Map load and an invite
 * check. Init caches the task manager and user model. Launch builds and starts the chain, clears
 * both references and destroys itself, so each instance serves one Launch.
 */
using UnityEngine;

public class GameToMap : BaseBehaviour {

	private TaskManager _taskManager;
	private UserModel _userModel;

	protected override void Init() {
		_taskManager = _mainObject.GetComponent<TaskManager>();
		_userModel = _mainController.GetModel("User") as UserModel;
	}

	public void Launch() {

		// MaxLevel must exceed 5: 6 qualifies and 5 does not. If PromotionController reports the
		// promo as shown, the Map path is taken.
		if(_userModel.MaxLevel > 5 && !PromotionController.Instance.IsShown) {
			SceneChange nextScene = _mainObject.AddComponent<SceneChange>();
			nextScene.newScene = "Promo";
			_taskManager.AddTask(nextScene, 0);
		} else {

			SceneChange mapScene = _mainObject.AddComponent<SceneChange>();
			SceneChange nextScene = _mainObject.AddComponent<SceneChange>();
			GetLivesRemote getLives = _mainObject.AddComponent<GetLivesRemote>();
			CheckInvites checkInvites = _mainObject.AddComponent<CheckInvites>();

			nextScene.newScene = "Loader";
			mapScene.newScene = "Map";
			mapScene.additively = true;
			
			_taskManager.AddTask(nextScene,0);
			_taskManager.AddTask(getLives,1);
			_taskManager.AddTask(mapScene,2);
			_taskManager.AddTask(checkInvites, 3);
		}
		
		_taskManager.StartTasks();
		_taskManager = null;
		_userModel = null;
		Destroy(this);
	}

}
