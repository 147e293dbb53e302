/*
 * A scene-persistent root object that allows one instance. It throws if a second one wakes, tags
 * itself "GameController", runs the Init hook, and then survives scene loads. Controllers are
 * looked up by an integer alias.
 */
using System.Collections.Generic;

using UnityEngine;

public class ApplicationManager : MonoBehaviour 
{	
	private static bool _existance = false;

	protected Dictionary<int, MonoBehaviour> _controllers = new Dictionary<int, MonoBehaviour>();

	public void Awake()
	{
		// The static flag is never cleared, so any later instance throws, even after the first is
		// destroyed.
		if(_existance)
		{
			throw new UnityException("Application manager already exist");
		}	
		
		_existance = true;

		gameObject.tag = "GameController";
		
		Init();
		
		DontDestroyOnLoad(gameObject);
	}
	
	public void OnApplicationQuit()
	{
		
	}
	
	protected virtual void Init()
	{
	
	}
	
	protected virtual void Dispose()
	{
				
	}	
	
	public MonoBehaviour GetController(int alias)
	{
		MonoBehaviour controller = null;
		
		// An unknown alias returns null rather than throwing.
		if(_controllers.TryGetValue(alias, out controller) == true)
		{
			return controller;
		}
		
		return null;
	}
	

	public void Clear()
	{
		
		_controllers.Clear();
	}
}
