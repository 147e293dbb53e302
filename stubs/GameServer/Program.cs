// The game server stand-in, not the real server: run alone, it prints its addresses and serves until killed.
using System;
using System.Threading;

namespace GameServerStub
{
	public static class Program
	{
		public static void Main()
		{
			using (GameServer server = GameServer.Start())
			{
				Console.WriteLine("Game server stand-in: " + server.BaseUrl);
				Console.WriteLine("API config: " + server.ApiConfigUrl);
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
