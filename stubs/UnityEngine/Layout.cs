// Part of the engine stand-in for Unity: reads the plain layouts that stand for prefabs (DESIGN.md, 'Plain layouts'). Not Unity's code.
//   Name: layer=15 Component OtherComponent(field=value field2="a string" target=child/path)
//     child: BoxCollider Button
// An object's layer (layer=N) goes to the objects under it too, unless they give their own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	internal static class Layout
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

		// The prefab asset: its objects stay out of the scene until instantiated.
		internal static GameObject Read(string[] lines)
		{
			List<GameObject> levels = new List<GameObject>();
			List<KeyValuePair<Component, string>> settings = new List<KeyValuePair<Component, string>>();
			GameObject root = null;
			foreach (string line in lines)
			{
				string trimmed = line.Trim();
				if (trimmed.Length == 0 || trimmed.StartsWith("#")) continue;
				int level = (line.Length - line.TrimStart(' ').Length) / 2;
				int colon = trimmed.IndexOf(':');
				GameObject go = new GameObject((colon < 0 ? trimmed : trimmed.Substring(0, colon)).Trim(), true);
				if (level == 0) root = go;
				else
				{
					Transform parent = levels[level - 1].transform;
					go.transform._parent = parent;
					go.layer = parent.gameObject.layer;
					parent.children.Add(go.transform);
				}
				if (levels.Count > level) levels.RemoveRange(level, levels.Count - level);
				levels.Add(go);
				if (colon < 0) continue;
				foreach (string token in Split(trimmed.Substring(colon + 1), ' '))
				{
					if (token.StartsWith("layer="))
					{
						go.layer = int.Parse(token.Substring(6), CultureInfo.InvariantCulture);
						continue;
					}
					int paren = token.IndexOf('(');
					string typeName = paren < 0 ? token : token.Substring(0, paren);
					Type type = FindType(typeName);
					if (type == null)
					{
						Debug.LogError("Layout " + root.name + ": no component type " + typeName);
						continue;
					}
					Component c = go.GetComponent(type) ?? go.AddComponent(type);
					if (paren >= 0) settings.Add(new KeyValuePair<Component, string>(c, token.Substring(paren + 1, token.LastIndexOf(')') - paren - 1)));
				}
			}
			foreach (KeyValuePair<Component, string> setting in settings)
				foreach (string assignment in Split(setting.Value, ' '))
				{
					int eq = assignment.IndexOf('=');
					Set(setting.Key, assignment.Substring(0, eq), assignment.Substring(eq + 1), root);
				}
			return root;
		}

		static Type FindType(string name)
		{
			Type found;
			if (_types.TryGetValue(name, out found)) return found;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = assembly.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) found = t;
			}
			if (found != null) _types[name] = found;
			return found;
		}

		static void Set(Component target, string member, string text, GameObject root)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(member, Members | BindingFlags.DeclaredOnly);
				if (f != null)
				{
					f.SetValue(target, Value(f.FieldType, text, root));
					return;
				}
				PropertyInfo p = t.GetProperty(member, Members | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite)
				{
					p.SetValue(target, Value(p.PropertyType, text, root));
					return;
				}
			}
			Debug.LogError("Layout " + root.name + ": " + target.GetType().Name + " has no field " + member);
		}

		// A number, string or boolean as written; an object or component by its path in the layout; a list separated by commas;
		// a Vector3 as x,y,z (Transform(localPosition=0,-1.5,0) places an object).
		static object Value(Type type, string text, GameObject root)
		{
			if (text.Length >= 2 && text[0] == '"') return text.Substring(1, text.Length - 2);
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				List<string> parts = Split(text, ',');
				IList list = type.IsArray ? (IList)Array.CreateInstance(element, parts.Count) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < parts.Count; i++)
					if (type.IsArray) list[i] = Value(element, parts[i], root);
					else list.Add(Value(element, parts[i], root));
				return list;
			}
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				Transform t = text == root.name ? root.transform : root.transform.Find(text.StartsWith(root.name + "/") ? text.Substring(root.name.Length + 1) : text);
				if (t == null) Debug.LogError("Layout " + root.name + ": no object " + text);
				return t == null ? null : type == typeof(GameObject) ? (object)t.gameObject : t.gameObject.GetComponent(type);
			}
			if (type.IsEnum) return Enum.Parse(type, text);
			if (type == typeof(Vector3))
			{
				List<string> xyz = Split(text, ',');
				return new Vector3(float.Parse(xyz[0], CultureInfo.InvariantCulture), float.Parse(xyz[1], CultureInfo.InvariantCulture), float.Parse(xyz[2], CultureInfo.InvariantCulture));
			}
			if (typeof(IConvertible).IsAssignableFrom(type)) return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
			MethodInfo fromInt = type.GetMethod("op_Implicit", new Type[] { typeof(int) });
			return fromInt != null ? fromInt.Invoke(null, new object[] { int.Parse(text, CultureInfo.InvariantCulture) }) : null;
		}

		// Splits on the separator outside quotes and parentheses.
		static List<string> Split(string text, char separator)
		{
			List<string> parts = new List<string>();
			StringBuilder part = new StringBuilder();
			int depth = 0;
			bool quoted = false;
			foreach (char ch in text)
			{
				if (ch == '"') quoted = !quoted;
				else if (!quoted && ch == '(') depth++;
				else if (!quoted && ch == ')') depth--;
				if (ch == separator && !quoted && depth == 0)
				{
					if (part.Length > 0) parts.Add(part.ToString());
					part.Clear();
				}
				else part.Append(ch);
			}
			if (part.Length > 0) parts.Add(part.ToString());
			return parts;
		}
	}
}
