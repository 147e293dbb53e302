/*
 * Reruns part of the startup chain and returns to Map. It queues Loader, then the Facebook check,
 * gifts, random friends, game init and setup, a non-additive Map load and start popups at indices
 * 0 to 7.
 */
using UnityEngine;

public class ReInitGame : BaseBehaviour {

	private TaskManager _taskManager;
	/// <summary>
	/// Left public so a caller can keep the component after Launch. When false, Launch can be
	/// called again on the same instance.
	/// </summary>
	public bool destroyOnFinish = true;

	protected override void Init() {
		_taskManager = _mainObject.GetComponent<TaskManager>();
	}
	
	public void Launch() {
		SceneChange loader = _mainObject.AddComponent<SceneChange>();
		SceneChange nextScene = _mainObject.AddComponent<SceneChange>();
		CheckFacebook facebookCheck = _mainObject.AddComponent<CheckFacebook>();
		CheckGifts giftRemote = _mainObject.AddComponent<CheckGifts>();
		UpdateRandomFriends randomFriends = _mainObject.AddComponent<UpdateRandomFriends>();
		InitGameRemote initGame = _mainObject.AddComponent<InitGameRemote>();
		SetupGameRemote setupGame = _mainObject.AddComponent<SetupGameRemote>();
		StartPopups startPopups = _mainObject.AddComponent<StartPopups>();
		
		loader.newScene = "Loader";
		nextScene.newScene = "Map";
		// Non-additive, so SceneChange uses a FadeTransition and ChangeScene instead of the
		// additive path.
		nextScene.additively = false;
		
		_taskManager.AddTask(loader,0);
		_taskManager.AddTask(facebookCheck, 1);
		_taskManager.AddTask(giftRemote, 2);
		_taskManager.AddTask(randomFriends, 3);
		_taskManager.AddTask(initGame, 4);
		_taskManager.AddTask(setupGame, 5);
		_taskManager.AddTask(nextScene,6);
		_taskManager.AddTask(startPopups, 7);
		
		_taskManager.StartTasks();
		
		if(destroyOnFinish) Destroy(this);
	}
}
