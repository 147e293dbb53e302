using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	// the component on the main object, the one handlers subscribe to
	public static T Instance
	{
		get
		{
			if(_instance == null)
			{
				// Found once through the "GameController" tag and then cached. With no such object
				// this throws.
				_instance = GameObject.FindWithTag("GameController").GetComponent<T>();
			}

			return _instance;
		}
	}
}
