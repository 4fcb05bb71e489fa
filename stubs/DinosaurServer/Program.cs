// Stand-in for the game's server, run alone: `dotnet run --project stubs/DinosaurServer [-- PORT]` serves until killed.
using System;
using System.Threading;

namespace DinosaurServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			var server = new GameServer();
			Console.WriteLine("DinosaurServer serving on " + server.Start(args.Length > 0 ? int.Parse(args[0]) : 0));
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
