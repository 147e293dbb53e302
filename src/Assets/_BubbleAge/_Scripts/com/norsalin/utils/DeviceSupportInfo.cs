using System.Collections.Generic;
using UnityEngine;

public class DeviceSupportInfo : MonoBehaviour {

	private static string _graphicPrefix = string.Empty;

	private List<string> _prefixes = new List<string>();
	private List<Vector2> _sizes = new List<Vector2>();

	// the folder of the graphics made for this screen, empty until Check
	public static string GraphicPrefix {
		get {
			return _graphicPrefix;
		}
	}

	// resolutions go from the smallest up
	public void AddResolution (int width, int height, string prefix) {
		_prefixes.Add(prefix);
		_sizes.Add(new Vector2(width, height));
	}

	// the smallest graphics that cover the screen, else the largest there are
	public void Check () {
		// The longer side is taken as the width, so orientation does not matter.
		int width = Mathf.Max(Screen.width, Screen.height);
		int height = Mathf.Min(Screen.width, Screen.height);

		for (int i = 0; i < _prefixes.Count; i++) {
			// Each step keeps this prefix, so when none is large enough the last one added is
			// used; with none added it stays as it was.
			_graphicPrefix = _prefixes[i];
			if (_sizes[i].x >= width && _sizes[i].y >= height) {
				break;
			}
		}
	}
}
