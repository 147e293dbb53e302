// Part of the engine stand-in for Unity: the host's entry (frames, input, scene loader). Unity has no such class; not Unity's code.
using System;
using System.Threading;

namespace UnityEngine
{
	public static class Driver
	{
		// Called by Application.LoadLevel / LoadLevelAdditive after unloading, with the level's name.
		public static Action<string> SceneLoader;
		// What Application.systemLanguage answers.
		public static SystemLanguage Language = SystemLanguage.English;

		static float _fixedTime;

		// One frame: Start for new scripts, fixed steps (FixedUpdate, physics), OnMouse*, Update, Invoke, coroutines,
		// LateUpdate, then the Destroy calls and a level load that are due.
		public static void Step(float dt = 1f / 30f)
		{
			if (Coroutine.WaitingForWeb()) Thread.Sleep((int)(Math.Min(dt, 0.05f) * 1000));
			Time.frameCount++;
			float delta = dt;
			Time.smoothDeltaTime = Time.frameCount == 1 ? delta : Time.smoothDeltaTime + (delta - Time.smoothDeltaTime) * 0.2f;
			Time.time += delta;
			MonoBehaviour.StartNew();
			Time.deltaTime = Time.fixedDeltaTime;
			// Every fixed step that is due runs in this frame, with no cap, unlike Unity, which
			// limits a frame's time by Time.maximumDeltaTime.
			for (_fixedTime += delta; _fixedTime >= Time.fixedDeltaTime; _fixedTime -= Time.fixedDeltaTime)
			{
				MonoBehaviour.Each("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = delta;
			Pointer.Events();
			MonoBehaviour.Each("Update");
			MonoBehaviour.RunInvokes();
			Coroutine.ResumeAll();
			MonoBehaviour.Each("LateUpdate");
			Object.FlushDestroyed();
			Application.FinishLoad();
		}

		public static void Run(int frames, float dt = 1f / 30f)
		{
			for (int i = 0; i < frames; i++) Step(dt);
		}

		// Steps frames until done() or `seconds` of game time; frames wait on real time while a coroutine waits on a WWW.
		public static bool RunUntil(Func<bool> done, float seconds = 30f, float dt = 1f / 30f)
		{
			for (float t = 0f; t < seconds && !done(); t += dt) Step(dt);
			return done();
		}

		// The touch Input.touches shows on the next Step (it also moves and presses mouse button 0, as on a phone).
		public static void Touch(Vector2 screenPos, TouchPhase phase) { Input.Touch(screenPos, phase); }

		public static void Tap(Vector2 screenPos)
		{
			Touch(screenPos, TouchPhase.Began);
			Step();
			Touch(screenPos, TouchPhase.Ended);
			Step();
		}

		public static void Mouse(int button, bool down, Vector3 screenPos) { Input.Mouse(button, down, screenPos); }

		public static void Key(KeyCode key, bool down) { Input.Key(key, down); }

		// Destroys every object (kept ones too) and clears PlayerPrefs, time, input, the loader and the screen size.
		public static void Reset()
		{
			foreach (GameObject go in GameObject.all.ToArray())
				if (!go.destroyed && go.transform.parent == null) go.DestroyNow();
			GameObject.all.Clear();
			MonoBehaviour.ClearAll();
			Object.destroyQueue.Clear();
			Object.timedDestroys.Clear();
			PlayerPrefs.DeleteAll();
			Time.Reset();
			Input.Reset();
			Pointer.Reset();
			Application.Reset();
			Resources.Reset();
			Screen.SetResolution(960, 640, true);
			SceneLoader = null;
			Language = SystemLanguage.English;
			_fixedTime = 0f;
		}
	}
}
