// Part of the engine stand-in for Unity (UnityEngine.Resources, TextAsset): prefabs come from plain layouts in
// AppContext.BaseDirectory/Resources/<path>.prefab; art that is not there is a blank placeholder named after its file. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; } = "";
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, null); }

		// The same asset for the same path and type. A GameObject that has no layout is null, as a missing prefab in Unity.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + "|" + systemTypeInstance;
			Object asset;
			if (_loaded.TryGetValue(key, out asset) && asset != null) return asset;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			Type type = systemTypeInstance;
			if (File.Exists(file + ".prefab") && (type == null || type.IsAssignableFrom(typeof(GameObject))))
				asset = Layout.Read(File.ReadAllLines(file + ".prefab"));
			else if (type == typeof(GameObject))
				return null;
			else
			{
				// Without a type the folder tells what the art is: a material or a texture.
				if (type == null || type == typeof(Object)) type = path.Contains("Materials/") ? typeof(Material) : typeof(Texture2D);
				asset = type == typeof(Texture2D) ? new Texture2D(8, 8) : (Object)Activator.CreateInstance(type, true);
				if (asset is TextAsset && File.Exists(file + ".txt")) ((TextAsset)asset).text = File.ReadAllText(file + ".txt");
				asset.name = Path.GetFileName(path);
			}
			_loaded[key] = asset;
			return asset;
		}

		public static void UnloadUnusedAssets() { }

		internal static void Reset() { _loaded.Clear(); }
	}
}
