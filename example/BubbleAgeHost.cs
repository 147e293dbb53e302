// The host's part of the start, shared by Program and the tests: what Unity and the game's first scene would do.
// It starts the game server stand-in and points the game at it, makes every scene a blank one, builds the main camera,
// the main object and the Bootstrap object, and tells when the boot chain has run.
using System;
using System.Collections.Generic;
using Amf;
using GameServerStub;
using UnityEngine;

public class BubbleAgeHost : IDisposable
{
	public GameServer Server { get; private set; }
	public GameObject MainObject { get; private set; }
	public List<string> LoadedScenes { get; private set; }

	public BubbleAgeHost()
	{
		Server = GameServer.Start();
		LoadedScenes = new List<string>();
	}

	// The game pointed at this server; the first scene: the main object, its main camera, Bootstrap.
	public void StartGame()
	{
		StartMain();
		new GameObject("Bootstrap").AddComponent<Bootstrap>().loadLevel = "Loader";
	}

	// The game pointed at this server; the main object (all its components on before they wake, as in a scene) and the first scene's camera.
	public void StartMain()
	{
		Environment.SetEnvironmentVariable("BUBBLE_AGE_API_CONFIG_URL", Server.ApiConfigUrl);
		MainObject = new GameObject("MainObject");
		MainObject.SetActive(false);
		MainObject.AddComponent<BubbleAgeManager>();
		MainObject.AddComponent<RemoteManager>();
		MainObject.AddComponent<SceneManager>();
		MainObject.AddComponent<TaskManager>();
		MainObject.AddComponent<PopupManager>();
		MainObject.AddComponent<AtlasManager>();
		MainObject.AddComponent<EventManager>();
		MainObject.AddComponent<ButtonManager>();
		MainObject.AddComponent<SoundKeeper>();
		MainObject.SetActive(true);

		Driver.SceneLoader = BlankScene;
		BlankScene("Bootstrap");
	}

	// Scenes are not written: each is blank but for its main camera, carrying SceneCameraKeeper as every scene of the game does.
	private void BlankScene(string name)
	{
		LoadedScenes.Add(name);
		GameObject camera = new GameObject(name + " Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 0f, -10f);
		camera.AddComponent<Camera>().orthographic = true;
		camera.AddComponent<SceneCameraKeeper>();
	}

	// The boot chain has run once the map is loaded and StartPopups has done its part.
	public bool BootChainRun
	{
		get { return LoadedScenes.Contains("Map") && MainObject.GetComponent<StartPopups>() == null; }
	}

	public bool RunBootChain(float seconds)
	{
		return Driver.RunUntil(() => BootChainRun, seconds);
	}

	// The first active script of that kind, or null.
	public static T Find<T>() where T : Component
	{
		UnityEngine.Object[] found = UnityEngine.Object.FindObjectsOfType(typeof(T));
		return found.Length > 0 ? (T)found[0] : null;
	}

	// What the server answers a call made through the game's RemoteManager (the reply's content, or the error's text).
	public object AskServer(string service, string method, params object[] parameters)
	{
		Amf3Array arr = new Amf3Array();
		foreach (object parameter in parameters)
		{
			arr.DenseArray.Add(parameter);
		}
		AMFRequest request = new AMFRequest(service, method, arr);
		object answer = null;
		request.successHandler += data => answer = (data as AMFResponse).body.Content;
		request.failHandler += data => answer = data;
		MainObject.GetComponent<RemoteManager>().Call(request);
		Driver.RunUntil(() => answer != null, 10f);
		return answer;
	}

	// A finger on the object as the player sees it through the main camera.
	public void Tap(GameObject target)
	{
		Driver.Tap(Camera.main.WorldToScreenPoint(target.transform.position));
	}

	public void Dispose()
	{
		Server.Dispose();
	}
}
