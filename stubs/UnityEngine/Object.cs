// Part of the engine stand-in for Unity (UnityEngine.Object), not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Gives engine objects Unity's null comparison after destruction and holds Destroy calls until
	/// FlushDestroyed runs them.
	/// </summary>
	public class Object
	{
		static int _nextId;
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<KeyValuePair<Object, float>> timedDestroys = new List<KeyValuePair<Object, float>>();

		int _id = ++_nextId;
		string _name = "";
		internal bool destroyed;

		public string name
		{
			get { Component c = this as Component; return c != null && c.gameObject != null ? c.gameObject.name : _name; }
			set { Component c = this as Component; if (c != null && c.gameObject != null) c.gameObject.name = value; else _name = value; }
		}

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}
		public override int GetHashCode() { return _id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }

		internal Object CloneBare()
		{
			Object copy = (Object)MemberwiseClone();
			copy._id = ++_nextId;
			return copy;
		}

		public static void Destroy(Object obj)
		{
			if (!IsNull(obj) && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}
		public static void Destroy(Object obj, float t)
		{
			if (t <= 0f) Destroy(obj);
			else if (!IsNull(obj)) timedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		// Unloads the object for good: components get OnDisable and OnDestroy, children go with their parent.
		internal virtual void DestroyNow() { destroyed = true; }

		// Runs the Destroy calls due by the end of this frame.
		internal static void FlushDestroyed()
		{
			for (int i = timedDestroys.Count - 1; i >= 0; i--)
				if (timedDestroys[i].Value <= Time.time)
				{
					Destroy(timedDestroys[i].Key);
					timedDestroys.RemoveAt(i);
				}
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				if (!IsNull(o)) o.DestroyNow();
			}
		}

		// List.Remove goes through Equals, where every destroyed object equals null: remove by reference.
		internal static void RemoveRef<T>(List<T> list, T item) where T : Object
		{
			int i = list.FindIndex(x => ReferenceEquals(x, item));
			if (i >= 0) list.RemoveAt(i);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			// This marks the root of the tree even when the target is a child, while Unity accepts
			// only root objects and their components.
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		// Active scene objects (or their components) of the type, in an array of that type.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject.all.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result[i] = found[i];
			return result;
		}
	}
}
