// Part of the engine stand-in for Unity (UnityEngine.MonoBehaviour: messages, coroutines, Invoke), not Unity's code.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// Scene scripts in the order they were added: the order of Start, Update and the rest.
		internal static readonly List<MonoBehaviour> all = new List<MonoBehaviour>();
		internal bool started;

		// Nothing is drawn; kept as set.
		public bool useGUILayout { get; set; } = true;

		internal override void Message(string name) { Messages.Call(this, name, null); }
		internal override void Deactivated() { StopAllCoroutines(); }

		internal override void Unload()
		{
			if (awoken) Messages.Call(this, "OnDestroy", null);
			StopAllCoroutines();
			_invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
			destroyed = true;
			RemoveRef(all, this);
		}

		// Start for every enabled script that has not had it (and for the ones those Start calls add).
		internal static void StartNew()
		{
			bool more = true;
			while (more)
			{
				more = false;
				foreach (MonoBehaviour b in all.ToArray())
					if (!b.started && b.enabledState && !b.destroyed)
					{
						b.started = true;
						more = true;
						b.Message("Start");
					}
			}
		}

		// A per-frame message (Update, LateUpdate, FixedUpdate) to every started, enabled script.
		internal static void Each(string name)
		{
			foreach (MonoBehaviour b in all.ToArray())
				if (b.started && b.enabledState && !b.destroyed && Messages.Find(b.GetType(), name) != null)
					b.Message(name);
		}

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.Find(GetType(), methodName);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Begin((IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null), methodName);
		}

		Coroutine Begin(IEnumerator routine, string methodName)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			Coroutine.running.Add(c);
			c.Advance();
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Coroutine.running)
				if (ReferenceEquals(c.owner, this) && c.methodName == methodName) c.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Coroutine.running)
				if (ReferenceEquals(c.owner, this)) c.done = true;
		}

		class Invocation
		{
			internal MonoBehaviour owner;
			internal string methodName;
			internal float time;
		}
		static readonly List<Invocation> _invokes = new List<Invocation>();

		public void Invoke(string methodName, float time)
		{
			_invokes.Add(new Invocation { owner = this, methodName = methodName, time = Time.time + time });
		}

		// Calls the Invoke that are due.
		internal static void RunInvokes()
		{
			// A method name the script has no method for is skipped silently in this stub, while
			// Unity logs that the Invoke couldn't be called.
			foreach (Invocation i in _invokes.ToArray())
				if (i.time <= Time.time && _invokes.Remove(i) && !i.owner.destroyed) Messages.Call(i.owner, i.methodName, null);
		}

		internal static void ClearAll()
		{
			all.Clear();
			_invokes.Clear();
			Coroutine.running.Clear();
		}
	}
}
