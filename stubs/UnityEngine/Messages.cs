// Part of the engine stand-in for Unity: how messages reach scripts (found by name on the type and its bases), not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	internal static class Messages
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> _found = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		// The script's own method of that name (public or private, the most derived first), null if none.
		internal static MethodInfo Find(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo found;
			if (_found.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Declared))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					{
						found = m;
						if (m.GetParameters().Length == 0) break;
					}
			_found[key] = found;
			return found;
		}

		// Calls the method on the script as Unity does: a parameter gets the value, an IEnumerator result runs
		// as a coroutine, an exception is logged and the frame goes on. Returns whether the script has it.
		internal static bool Call(MonoBehaviour target, string name, object value)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				if (value == null && pt.IsValueType) value = Activator.CreateInstance(pt);
				else if (value != null && !pt.IsInstanceOfType(value) && value is IConvertible && typeof(IConvertible).IsAssignableFrom(pt))
					value = Convert.ChangeType(value, pt);
				args = new object[] { value };
			}
			object result;
			try
			{
				result = m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return true;
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
				return true;
			}
			if (result is IEnumerator) target.StartCoroutine((IEnumerator)result);
			return true;
		}

		// A message to every script on an active object, enabled or not; returns whether one had the method.
		internal static bool Deliver(GameObject go, string name, object value)
		{
			if (go.destroyed || !go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed)
					received |= Call((MonoBehaviour)c, name, value);
			return received;
		}
	}
}
