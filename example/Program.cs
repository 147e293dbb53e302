// The start: the host's part (BubbleAgeHost) runs the game's boot chain against the server stand-in, printing the
// game's log; the player chooses a Facebook account on the first run and collects the daily bonus, each by a tap.
// Exits 0 when the chain has run.
using System;
using UnityEngine;

public static class Program
{
	public static int Main()
	{
		using (BubbleAgeHost host = new BubbleAgeHost())
		{
			host.StartGame();
			Driver.RunUntil(() => host.BootChainRun || BubbleAgeHost.Find<UserTypeChoose>() != null, 30f);
			UserTypeChoose choice = BubbleAgeHost.Find<UserTypeChoose>();
			if (choice != null)
			{
				Console.WriteLine("== The player chooses a Facebook account");
				host.Tap(choice.transform.FindChild("facebookBtn").gameObject);
			}
			if (!host.RunBootChain(60f))
			{
				Console.WriteLine("The boot chain did not reach the map.");
				return 1;
			}
			Console.WriteLine("== Boot chain done: scenes " + string.Join(", ", host.LoadedScenes));
			return 0;
		}
	}
}
