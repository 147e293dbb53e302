// Part of the engine stand-in for Unity (UnityEngine.Debug, Gizmos): the log goes to standard output, not Unity's code.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }

		// Nothing is drawn.
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	// Nothing is drawn.
	public static class Gizmos
	{
		public static void DrawSphere(Vector3 center, float radius) { }
	}
}
