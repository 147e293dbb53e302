// Part of the engine stand-in for Unity (UnityEngine.AudioSource, AudioClip, AudioListener): silent; a source plays for its clip's length in game time.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// A placeholder clip lasts one second.
		public float length { get; internal set; } = 1f;
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		// A copy starts silent: Instantiate leaves these out.
		[System.NonSerialized]
		private float _startTime;
		[System.NonSerialized]
		private bool _started;

		public AudioClip clip { get; set; }

		public bool isPlaying
		{
			get
			{
				return _started && enabled && gameObject.activeInHierarchy && clip != null
					&& Time.time - _startTime < clip.length;
			}
		}

		public void Play()
		{
			if (clip == null || !enabled || !gameObject.activeInHierarchy)
				return;
			_startTime = Time.time;
			_started = true;
		}

		public void Stop()
		{
			_started = false;
		}
	}
}
