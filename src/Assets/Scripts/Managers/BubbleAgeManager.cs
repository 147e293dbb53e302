/*
 * Sets up shared application services when the base manager calls Init. It adds persistence and
 * device-info components, registers two screen resolutions, fixes the sound setting and frame
 * rate, then registers controllers and models in that order. Controllers are components already on
 * this GameObject, stored under integer keys from BubbleConsts. Models are created here and stored
 * by name for GetModel.
 */
using com.norsalin.utils;
using com.norsalin.events;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BubbleAgeManager : ApplicationManager{
	
	[HideInInspector]
	public PersistentData dataSaver;
	public BubbleApiConfig apiConfig;
			
	private DeviceSupportInfo _deviceInfo;
	
	private Dictionary<string, BaseModel> _models = new Dictionary<string, BaseModel> ();
	
	public BubbleAgeManager () {
	}
	
	protected override void Init () {
		dataSaver = gameObject.AddComponent<PersistentData>();
		_deviceInfo = gameObject.AddComponent<DeviceSupportInfo>();
		
		_deviceInfo.AddResolution(480, 320, "Low");
		_deviceInfo.AddResolution(960, 640, "Med");
		
		
		// A missing sounds_status is saved as true, and a stored value is written back unchanged,
		// so SaveProperty runs in every case.
		object soundStatus = dataSaver.GetProperty("sounds_status");
		dataSaver.SaveProperty("sounds_status", soundStatus == null ? true : (bool) soundStatus, true);

		Application.targetFrameRate = 30;
		
		Debug.Log("APP genuine: " + Application.genuine);
		
		expandMemory();
		
		initControllers();
		initModels();	
	}
		
	/// <summary>
	/// GetComponent returns null for a manager that is not on this GameObject, and that null is
	/// stored; Add throws on an existing key, so this runs once per instance.
	/// </summary>
	private void initControllers () {
		RemoteManager remote = gameObject.GetComponent<RemoteManager>();
		SceneManager scenes = gameObject.GetComponent<SceneManager>();
		TaskManager tasks = gameObject.GetComponent<TaskManager>();
		PopupManager popups = gameObject.GetComponent<PopupManager>();
		AtlasManager atlas = gameObject.GetComponent<AtlasManager>();
		
		_controllers.Add(BubbleConsts.REMOTE_MANAGER, remote);
		_controllers.Add(BubbleConsts.SCENE_MANAGER, scenes);
		_controllers.Add(BubbleConsts.TASK_MANAGER, tasks);
		_controllers.Add(BubbleConsts.POPUP_MANAGER, popups);
		_controllers.Add(BubbleConsts.ATLAS_MANAGER, atlas);
		
		remote.AddHeader("Content-Type", "application/x-amf");
		remote.AddHeader("Accept-Encoding", "gzip,deflate,sdch");
	}
		
	private void initModels () {
		ConfigModel config = new ConfigModel(BubbleConsts.CONFIG_MODEL);
		UserModel user = new UserModel(BubbleConsts.USER_MODEL);
		GameModel game = new GameModel(BubbleConsts.GAME_MODEL);
				
		_models.Add(config.name, config);
		_models.Add(user.name, user);
		_models.Add(game.name, game);	
	}
	
    /// <summary>
    /// Allocates 1024 arrays of 1024 bytes, 1 MiB in total, then drops the only reference and
    /// leaves it all to the garbage collector.
    /// </summary>
    private void expandMemory() {
        object[] memoryDump = new object[1024];

        // each array element has 1kB of data - memoryDump == 1MB		
        for(int i = 0; i < 1024; i++) {
            memoryDump[i] = new byte[1024]; 
        }
        memoryDump = null;
    }
	
	/// <summary>
	/// Returns null for an unknown name; a null name makes TryGetValue throw ArgumentNullException.
	/// </summary>
	public BaseModel GetModel (string name) {
		BaseModel model = null;
		
		if (_models.TryGetValue(name, out model)) {
			return model;
		}
		
		return null;
	}
}
