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

			Driver.Step();
			DailyBonusPopup popup = BubbleAgeHost.Find<DailyBonusPopup>();
			if (popup == null)
			{
				Console.WriteLine("== No daily bonus today");
				return 0;
			}
			UserModel user = host.MainObject.GetComponent<BubbleAgeManager>().GetModel("User") as UserModel;
			int coins = user.Coins;
			Console.WriteLine("== Daily bonus popup, day " + popup.currentDay + ": " + text(popup, "bonusText") + " coins, "
				+ text(popup, "freeBonusValue") + " of them free; player has " + coins + " coins");

			// the collect sends saveUserCurrency and leaves the answer unread: a second save spending nothing, once
			// the first has landed, shows the balance the server keeps
			host.Tap(popup.transform.FindChild("collectBtn").gameObject);
			Driver.Run(30);
			Console.WriteLine("== Collected: coins " + coins + " -> " + user.Coins + ", popup " + (popup == null ? "closed" : "open"));
			object answer = host.AskServer("UserService", "saveUserCurrency", 0, 0, 0);
			Console.WriteLine("== The server's balance: coins " + Amf.Resolver.Resolve(answer, "coins") + ", cash " + Amf.Resolver.Resolve(answer, "cash"));
			return 0;
		}
	}

	private static string text(DailyBonusPopup popup, string child)
	{
		return popup.transform.FindChild(child).GetComponent<TextMesh>().text;
	}
}
