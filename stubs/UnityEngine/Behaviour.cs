// Part of the engine stand-in for Unity (UnityEngine.Behaviour), not Unity's code.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool _enabled = true;
		internal bool awoken, enabledState;

		public bool enabled
		{
			get { return _enabled; }
			set { if (_enabled == value) return; _enabled = value; Refresh(); }
		}

		// Brings the behaviour in line with its object's active state and its own enabled flag:
		// Awake the first time its object is active, then OnEnable / OnDisable as the state changes.
		internal void Refresh()
		{
			if (destroyed || _gameObject == null || _gameObject.asset) return;
			if (!_gameObject.activeInHierarchy)
			{
				Disable();
				Deactivated();
				return;
			}
			if (!awoken)
			{
				awoken = true;
				Message("Awake");
				if (destroyed || !_gameObject.activeInHierarchy) return;
			}
			if (_enabled != enabledState)
			{
				enabledState = _enabled;
				Message(_enabled ? "OnEnable" : "OnDisable");
			}
		}

		internal void Disable()
		{
			if (!enabledState) return;
			enabledState = false;
			Message("OnDisable");
		}

		internal virtual void Message(string name) { }
		internal virtual void Deactivated() { }
	}
}
