// Part of the engine stand-in for Unity (UnityEngine.Animation, AnimationState): no clips are shipped, so every named state
// is a placeholder that plays for one second of game time (scaled by its speed) and then stops.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationState
	{
		private float _time;
		private float _lastTime;
		private bool _playing;

		public float speed { get; set; } = 1f;
		public float length { get { return 1f; } }

		public float normalizedSpeed
		{
			get { return speed / length; }
			set { speed = value * length; }
		}

		internal bool playing
		{
			get
			{
				if (_playing)
				{
					_time += (Time.time - _lastTime) * speed;
					_lastTime = Time.time;
					_playing = _time < length;
				}
				return _playing;
			}
		}

		internal void Play()
		{
			_time = 0f;
			_lastTime = Time.time;
			_playing = true;
		}

		internal void Stop()
		{
			_playing = false;
		}
	}

	public class Animation : Behaviour
	{
		// Each copy plays its own states: Instantiate leaves them out.
		[System.NonSerialized]
		private Dictionary<string, AnimationState> _states;

		public AnimationState this[string name]
		{
			get
			{
				if (_states == null)
					_states = new Dictionary<string, AnimationState>();
				AnimationState state;
				if (!_states.TryGetValue(name, out state))
					_states[name] = state = new AnimationState();
				return state;
			}
		}

		// Plays the state and stops the others, as Unity's default play mode does.
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			foreach (AnimationState other in _states.Values)
				other.Stop();
			state.Play();
			return true;
		}

		// Nothing is blended in the stand-in: a cross-fade switches at once.
		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public bool IsPlaying(string name)
		{
			return enabled && gameObject.activeInHierarchy && this[name].playing;
		}
	}
}
