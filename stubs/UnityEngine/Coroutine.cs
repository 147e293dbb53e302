// Part of the engine stand-in for Unity (UnityEngine.Coroutine, YieldInstruction, WaitForSeconds), not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();

		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		internal bool done;
		readonly IEnumerator _routine;
		object _wait;
		int _frame;
		float _until;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.methodName = methodName;
			_routine = routine;
		}

		// Runs the routine to its next yield and notes what it waits for; a yielded enumerator runs as a coroutine of its own.
		internal void Advance()
		{
			object current;
			try
			{
				if (!_routine.MoveNext())
				{
					done = true;
					return;
				}
				current = _routine.Current;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				done = true;
				return;
			}
			if (current is IEnumerator) current = owner.StartCoroutine((IEnumerator)current);
			_wait = current;
			_frame = Time.frameCount;
			if (current is WaitForSeconds) _until = Time.time + ((WaitForSeconds)current).seconds;
		}

		bool Ready()
		{
			if (Time.frameCount <= _frame) return false;
			if (_wait is WaitForSeconds) return Time.time >= _until;
			if (_wait is Coroutine) return ((Coroutine)_wait).done;
			if (_wait is WWW) return ((WWW)_wait).isDone;
			return true;
		}

		internal static bool WaitingForWeb()
		{
			return running.Exists(c => !c.done && c._wait is WWW && !((WWW)c._wait).isDone);
		}

		// Resumes the coroutines whose wait is over.
		internal static void ResumeAll()
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
				else if (c.Ready()) c.Advance();
			}
			running.RemoveAll(c => c.done);
		}
	}
}
