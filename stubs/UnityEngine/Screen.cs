// Part of the engine stand-in for Unity (UnityEngine.Screen, SystemInfo), not Unity's code.
using System;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 960;
		public static int height { get; private set; } = 640;

		/// <summary>
		/// The fullscreen argument is ignored here; Unity applies it.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return "standin-" + Environment.MachineName.ToLowerInvariant(); }
		}
		public static string deviceModel { get { return "Engine stand-in"; } }
		public static int graphicsMemorySize { get { return 512; } }
	}
}
