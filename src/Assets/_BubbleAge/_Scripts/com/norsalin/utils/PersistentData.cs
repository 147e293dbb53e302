using System;
using System.Globalization;
using UnityEngine;

// the utility types stay global: the game's files use them with and without this import
namespace com.norsalin.utils {
}

// values live in PlayerPrefs, each with its type, so a bool comes back a bool
public class PersistentData : MonoBehaviour {

	private const char TYPE_SEPARATOR = ':';

	public object GetProperty (string name) {
		if (!PlayerPrefs.HasKey(name)) {
			return null;
		}
		
		string saved = PlayerPrefs.GetString(name);
		int separator = saved.IndexOf(TYPE_SEPARATOR);
		
		// Only the first ':' splits, so values may hold colons; the invariant culture reads back
		// what SaveProperty wrote whatever the device locale.
		return Convert.ChangeType(saved.Substring(separator + 1), Type.GetType(saved.Substring(0, separator)), CultureInfo.InvariantCulture);
	}

	// saveNow writes the preferences to disk at once; otherwise they are written when the application quits
	public void SaveProperty (string name, object value, bool saveNow = false) {
		// value must not be null: its type name is stored with it.
		PlayerPrefs.SetString(name, value.GetType().FullName + TYPE_SEPARATOR + Convert.ToString(value, CultureInfo.InvariantCulture));
		
		if (saveNow) {
			PlayerPrefs.Save();
		}
	}

	public void DeleteProperty (string name) {
		PlayerPrefs.DeleteKey(name);
	}
}
