// Part of the engine stand-in for Unity: what Object.Instantiate copies, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// A copy of the object's whole tree with every component's fields; fields that point inside the tree point at the copies.
		// The copy is a scene object at the root, then its scripts wake (Awake, OnEnable).
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component component = original as Component;
			if (go == null && component == null)
			{
				Object copy = original.CloneBare();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = go ?? component.gameObject;
			Dictionary<object, Object> map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(source, null, map);
			root.name = source.name + "(Clone)";
			root.transform.localPosition = position ?? source.transform.position;
			root.transform.localRotation = rotation ?? source.transform.rotation;
			foreach (KeyValuePair<object, Object> pair in map)
				if (pair.Value is Component && !(pair.Value is Transform)) CopyFields(pair.Key, pair.Value, map);
			root.RefreshTree();
			return go != null ? root : map[component];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, Object> map)
		{
			GameObject copy = new GameObject(source.name, false);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy._activeSelf = source.activeSelf;
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (parent != null)
			{
				copy.transform._parent = parent;
				parent.children.Add(copy.transform);
			}
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform) && !c.destroyed)
				{
					Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
					copy.Attach(cc);
					map[c] = cc;
				}
			foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		// The script's own fields and the engine component's state, of the kinds Unity copies (values, strings, objects,
		// arrays and lists of them); not the engine's bookkeeping, [NonSerialized] fields, events or other classes
		// (dictionaries...), which keep the copy's own starting value as in Unity.
		static void CopyFields(object from, Object to, Dictionary<object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				if (t != typeof(MonoBehaviour))
					foreach (FieldInfo f in t.GetFields(Declared))
						if (!f.IsLiteral && !f.IsNotSerialized && Copied(f.FieldType))
							f.SetValue(to, Remap(f.GetValue(from), map));
			if (from is Behaviour) ((Behaviour)to)._enabled = ((Behaviour)from)._enabled;
		}

		static bool Copied(Type type)
		{
			if (type.IsArray) return Copied(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Copied(type.GetGenericArguments()[0]);
			return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type);
		}

		static object Remap(object value, Dictionary<object, Object> map)
		{
			Object mapped;
			if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
			if (value is Array)
			{
				Array array = (Array)((Array)value).Clone();
				if (array.Rank == 1)
					for (int i = 0; i < array.Length; i++) array.SetValue(Remap(array.GetValue(i), map), i);
				return array;
			}
			if (value is IList)
			{
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value) list.Add(Remap(item, map));
				return list;
			}
			return value;
		}
	}
}
