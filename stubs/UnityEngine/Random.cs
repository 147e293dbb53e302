// Part of the engine stand-in for Unity (UnityEngine.Random).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random _rng = new System.Random();

		// int version: max is exclusive (and min is returned when max <= min)
		public static int Range(int min, int max) { return max <= min ? min : _rng.Next(min, max); }
		// float version: both ends inclusive
		public static float Range(float min, float max) { return min + (max - min) * (float)_rng.NextDouble(); }
	}
}
