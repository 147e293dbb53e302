// Stands in for the Prime31 plug-ins' manager objects (Prime31.AbstractManager): the device's callbacks reach the game through a kept, hidden object whose Update raises them, on a later frame than the call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public abstract class AbstractManager : MonoBehaviour
	{
		private static Dictionary<Type, AbstractManager> _managers = new Dictionary<Type, AbstractManager>();

		private List<KeyValuePair<int, Action>> _pending = new List<KeyValuePair<int, Action>>();

		// the manager alive now, or null (none yet, or gone with the objects the engine destroyed)
		public static T find<T>() where T : AbstractManager
		{
			AbstractManager manager;
			if (_managers.TryGetValue(typeof(T), out manager) && manager != null)
			{
				return (T)manager;
			}
			return null;
		}

		public static T get<T>() where T : AbstractManager
		{
			T manager = find<T>();
			if (manager == null)
			{
				GameObject holder = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(holder);
				manager = holder.AddComponent<T>();
				_managers[typeof(T)] = manager;
			}
			return manager;
		}

		// runs the callback on a frame after this one
		public void later(Action callback)
		{
			_pending.Add(new KeyValuePair<int, Action>(Time.frameCount, callback));
		}

		private void Update()
		{
			List<KeyValuePair<int, Action>> due = _pending.FindAll(p => p.Key < Time.frameCount);
			_pending.RemoveAll(p => p.Key < Time.frameCount);
			foreach (KeyValuePair<int, Action> callback in due)
			{
				callback.Value();
			}
		}
	}
}
