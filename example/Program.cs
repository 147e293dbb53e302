// The start: the host's part (BubbleAgeHost) runs the game's boot chain against the server stand-in, printing the
// game's log; then the daily bonus popup's collect button is tapped as a player would. Exits 0 when the chain has run.
using System;
using UnityEngine;

public static class Program
{
	public static int Main()
	{
		using (BubbleAgeHost host = new BubbleAgeHost())
		{
			host.StartGame();
			if (!host.RunBootChain(60f))
			{
				Console.WriteLine("The boot chain did not reach the map.");
				return 1;
			}
			Console.WriteLine("Boot chain done: scenes " + string.Join(", ", host.LoadedScenes));
			return 0;
		}
	}
}
