/*
 * Loads the API settings from the address in the BUBBLE_AGE_API_CONFIG_URL environment variable,
 * or from a built-in address when that variable is unset or empty. If the request fails, it raises
 * a connection-problem event and fires fail. Otherwise the parsed JSON table goes to the main
 * controller, its MOBILE_API_URL entry becomes the RemoteManager's address, and complete fires.
 * Both paths end by destroying the component.
 */
using System;
using System.Collections;

using UnityEngine;
using MiniJSON;

public class APIConfigRemote : BaseBehaviour, ITask
{
	public event OnTaskDelegate complete;
	public event OnTaskDelegate fail;

	private RemoteManager _remoteManager;

	protected override void Init()
	{
		_remoteManager = _mainObject.GetComponent<RemoteManager>();
	}

	protected override void Clean()
	{
		_remoteManager = null;
	}

	public void Execute()
	{
		string configUrl = Environment.GetEnvironmentVariable("BUBBLE_AGE_API_CONFIG_URL");
		StartCoroutine(loadConfig(string.IsNullOrEmpty(configUrl) ? BubbleConsts.KRZYSIEK_END_POINT : configUrl));
	}

	private IEnumerator loadConfig(string configUrl)
	{
		WWW www = new WWW(configUrl);
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("APIConfigRemote:: config error: " + www.error);
			EventManager.Instance.DispatchEvent(new ConnectionProblemEvent(www.error));
			fail(this);
			Destroy(this);
			yield break;
		}

		BubbleApiConfig apiConfig = new BubbleApiConfig();
		apiConfig.Data = new Hashtable(Json.Deserialize(www.text) as IDictionary);
		_mainController.apiConfig = apiConfig;
		_remoteManager.url = apiConfig.GetConfigValue("MOBILE_API_URL");

		complete(this);
		Destroy(this);
	}
}
