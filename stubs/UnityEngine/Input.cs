// Part of the engine stand-in for Unity (UnityEngine.Input, Touch, TouchPhase, KeyCode): what the host feeds through Driver,
// seen on the next frame; a touch also moves and presses mouse button 0, as on a phone. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Stores what the host feeds and reports it by frame number.
	/// </summary>
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum KeyCode { None = 0, Space = 32, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, W = 119, LeftAlt = 308 }

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		static readonly List<Touch> _touches = new List<Touch>();
		static int _touchFrame = -1;
		static Vector2 _lastTouch;
		static readonly bool[] _buttons = new bool[3];
		static readonly int[] _buttonDown = { -1, -1, -1 }, _buttonUp = { -1, -1, -1 };
		static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
		static readonly Dictionary<KeyCode, int> _keyDown = new Dictionary<KeyCode, int>();

		public static Vector3 mousePosition { get; private set; }
		internal static bool mouseFromTouch;

		/// <summary>
		/// A touch is reported only on the frame after it was fed, while Unity keeps reporting a
		/// held finger every frame as Stationary.
		/// </summary>
		public static Touch[] touches { get { return _touchFrame == Time.frameCount ? _touches.ToArray() : new Touch[0]; } }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		public static bool GetMouseButton(int button) { return _buttons[button]; }
		public static bool GetMouseButtonDown(int button) { return _buttonDown[button] == Time.frameCount; }
		public static bool GetMouseButtonUp(int button) { return _buttonUp[button] == Time.frameCount; }

		public static bool GetKey(KeyCode key) { return _keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { int f; return _keyDown.TryGetValue(key, out f) && f == Time.frameCount; }
		/// <summary>
		/// A name longer or shorter than one character becomes KeyCode.None and so gives false,
		/// where Unity throws for an unknown key name.
		/// </summary>
		public static bool GetKeyDown(string name) { return GetKeyDown(Key(name)); }

		// Key names as Unity writes them: "1", "w".
		static KeyCode Key(string name) { return name.Length == 1 ? (KeyCode)char.ToLowerInvariant(name[0]) : KeyCode.None; }

		// The host's feed, for the next frame.
		internal static void Touch(Vector2 position, TouchPhase phase)
		{
			int next = Time.frameCount + 1;
			if (_touchFrame != next) _touches.Clear();
			_touchFrame = next;
			Vector2 delta = phase == TouchPhase.Began ? Vector2.zero : position - _lastTouch;
			_lastTouch = position;
			_touches.Add(new Touch { position = position, deltaPosition = delta, phase = phase });
			if (_touches.Count == 1)
				Press(0, phase != TouchPhase.Ended && phase != TouchPhase.Canceled, new Vector3(position.x, position.y, 0f));
		}

		internal static void Mouse(int button, bool down, Vector3 position)
		{
			Press(button, down, position);
			mouseFromTouch = false;
		}

		static void Press(int button, bool down, Vector3 position)
		{
			mouseFromTouch = true;
			mousePosition = position;
			if (_buttons[button] == down) return;
			_buttons[button] = down;
			if (down) _buttonDown[button] = Time.frameCount + 1;
			else _buttonUp[button] = Time.frameCount + 1;
		}

		internal static void Key(KeyCode key, bool down)
		{
			if (!down) _keys.Remove(key);
			else if (_keys.Add(key)) _keyDown[key] = Time.frameCount + 1;
		}

		internal static void Reset()
		{
			_touches.Clear();
			_touchFrame = -1;
			for (int i = 0; i < 3; i++)
			{
				_buttons[i] = false;
				_buttonDown[i] = _buttonUp[i] = -1;
			}
			_keys.Clear();
			_keyDown.Clear();
			mousePosition = Vector3.zero;
			mouseFromTouch = false;
		}
	}
}
