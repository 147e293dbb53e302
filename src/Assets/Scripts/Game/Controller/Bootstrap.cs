/*
 * Builds the startup task chain on the shared main object. It attaches one component per step
 * (remote config, stats, language, Facebook init and check, user check, random friends, gifts,
 * game init and setup, payments, the Map scene switch and start popups) and registers each with
 * the task manager at indices 0 to 12. Once the scene named in loadLevel is requested, the manager
 * is started and device support is checked.
 */
using UnityEngine;

public class Bootstrap : BaseBehaviour {

	public string loadLevel;
	
	void Start() {	
		TaskManager taskManager = _mainController.GetController(BubbleConsts.TASK_MANAGER) as TaskManager;
		DeviceSupportInfo deviceSupport = _mainObject.GetComponent<DeviceSupportInfo>();

		SceneChange nextScene = _mainObject.AddComponent<SceneChange>();
		// Additive, so SceneChange hands the scene manager a SceneFadeTranstion rather than a
		// FadeTransition.
		nextScene.additively = true;

		APIConfigRemote GetConfigTask = _mainObject.AddComponent<APIConfigRemote>();
		LangDetermination LangTask = _mainObject.AddComponent<LangDetermination>();
		InitStats initStatsRemote = _mainObject.AddComponent<InitStats>();
		FacebookInitalization facebookInitRemote = _mainObject.AddComponent<FacebookInitalization>();
		CheckUserRemote checkUser = _mainObject.AddComponent<CheckUserRemote>();
		CheckFacebook facebookCheck = _mainObject.AddComponent<CheckFacebook>();
		CheckPayments paymentCheck = _mainObject.AddComponent<CheckPayments>();
		UpdateRandomFriends randomFriends = _mainObject.AddComponent<UpdateRandomFriends>();
		CheckGifts giftRemote = _mainObject.AddComponent<CheckGifts>();
		InitGameRemote initGame = _mainObject.AddComponent<InitGameRemote>();
		SetupGameRemote setupGame = _mainObject.AddComponent<SetupGameRemote>();
		StartPopups startPopups = _mainObject.AddComponent<StartPopups>();
		nextScene.newScene = "Map";

		taskManager.AddTask(GetConfigTask, 0);
		taskManager.AddTask(initStatsRemote, 1);
		taskManager.AddTask(LangTask, 2);
		taskManager.AddTask(facebookInitRemote, 3);
		taskManager.AddTask(checkUser, 4);
		taskManager.AddTask(facebookCheck, 5);
		taskManager.AddTask(randomFriends, 6);
		taskManager.AddTask(giftRemote, 7);
		taskManager.AddTask(initGame, 8);
		taskManager.AddTask(setupGame, 9);
		taskManager.AddTask(paymentCheck, 10);
		taskManager.AddTask(nextScene, 11);
		taskManager.AddTask(startPopups, 12);

		// loadLevel is set in the Inspector, and this load is requested before the task chain
		// starts.
		Application.LoadLevel(loadLevel);

		taskManager.StartTasks();
		deviceSupport.Check();

		// Logged after Check so the prefix reflects the result of the check.
		Debug.Log("Device Support: " + DeviceSupportInfo.GraphicPrefix);
	}
		
}
