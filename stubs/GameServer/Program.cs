// Stand-in for the game's server (a game's server is not rebuilt): `GameServer --port N --data DIR`
// serves the client's API on 127.0.0.1 until it is stopped.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 8080;
			string data = Path.Combine(Directory.GetCurrentDirectory(), "server-data"), seed = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
				else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
				else if (args[i] == "--seed" && i + 1 < args.Length) seed = args[++i];
				else { Console.Error.WriteLine("usage: GameServer [--port N] [--data DIR] [--seed DIR]"); return 2; }
			}
			using (Server server = Server.Start(data, port, seed))
			{
				Console.WriteLine("GameServer listening on " + server.Url);
				ManualResetEvent stop = new ManualResetEvent(false);
				Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
				stop.WaitOne();
			}
			return 0;
		}
	}
}
