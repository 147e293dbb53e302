// Part of the engine stand-in for Unity (UnityEngine.Application, SystemLanguage, PlayerPrefs), not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SystemLanguage { English, French, German, Italian, Spanish, Turkish, Unknown }

	public static class Application
	{
		// Levels asked for this frame, in order, each with whether it loads additively.
		static readonly List<KeyValuePair<string, bool>> _pending = new List<KeyValuePair<string, bool>>();

		public static string loadedLevelName { get; private set; } = "";
		public static int targetFrameRate { get; set; } = -1;
		public static bool genuine { get { return true; } }
		public static SystemLanguage systemLanguage { get { return Driver.Language; } }

		// As in Unity the level changes at the end of the frame: what is not kept by DontDestroyOnLoad goes
		// (not with an additive load), then Driver.SceneLoader builds the scene. A level number is loaded by its number as name.
		public static void LoadLevel(string name) { Load(name, false); }
		public static void LoadLevel(int index) { Load(index.ToString(), false); }
		public static void LoadLevelAdditive(string name) { Load(name, true); }

		static void Load(string name, bool additive) { _pending.Add(new KeyValuePair<string, bool>(name, additive)); }

		internal static void FinishLoad()
		{
			while (_pending.Count > 0)
			{
				KeyValuePair<string, bool> level = _pending[0];
				_pending.RemoveAt(0);
				if (!level.Value)
				{
					foreach (GameObject go in GameObject.all.ToArray())
						if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) go.DestroyNow();
					loadedLevelName = level.Key;
				}
				if (Driver.SceneLoader != null) Driver.SceneLoader(level.Key);
				foreach (MonoBehaviour b in MonoBehaviour.all.ToArray())
					if (b.enabledState) Messages.Call(b, "OnLevelWasLoaded", 0);
			}
		}

		// OnApplicationQuit to every script; the host decides when its run ends.
		public static void Quit()
		{
			foreach (MonoBehaviour b in MonoBehaviour.all.ToArray()) Messages.Call(b, "OnApplicationQuit", null);
		}

		internal static void Reset()
		{
			_pending.Clear();
			loadedLevelName = "";
			targetFrameRate = -1;
		}
	}

	// Kept in memory for the run.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> _values = new Dictionary<string, string>();

		public static bool HasKey(string key) { return _values.ContainsKey(key); }
		public static void SetString(string key, string value) { _values[key] = value; }
		public static string GetString(string key) { string v; return _values.TryGetValue(key, out v) ? v : ""; }
		public static void DeleteKey(string key) { _values.Remove(key); }
		// Nothing to write: the values live for the run.
		public static void Save() { }

		internal static void DeleteAll() { _values.Clear(); }
	}
}
