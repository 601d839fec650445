// Stand-in for the host (Unity's player executable): starts the game and reads typed commands,
// one a line, from standard input or from the file given as the last argument.
using System;
using System.IO;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string server = null, data = Path.Combine(Directory.GetCurrentDirectory(), "player-data"), script = null;
			bool debug = false, scriptCheck = false, stillCheck = false;
			string test = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--server" && i + 1 < args.Length) server = args[++i];
				else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
				else if (args[i] == "--debug") debug = true;
				else if (args[i] == "--script-check") scriptCheck = true;
				else if (args[i] == "--still-check") stillCheck = true;
				else if (args[i] == "--integration-test" && i + 1 < args.Length) test = args[++i];
				else if (!args[i].StartsWith("--")) script = args[i];
				else { Console.Error.WriteLine("usage: Player [--server URL] [--data DIR] [--debug] [--script-check|--still-check] [--integration-test CLASS:TYPE] [commands-file]"); return 2; }
			}
			Host host = new Host(server, data) { DebugMode = debug, ScriptCheck = scriptCheck, StillCheck = stillCheck, IntegrationTest = test };
			host.Boot();
			TextReader input = script != null ? new StreamReader(script) : Console.In;
			string line;
			while ((line = input.ReadLine()) != null)
			{
				if (line.Trim() == "quit") break;
				string output = host.Execute(line);
				if (output.Length > 0) Console.Out.Write(output);
				Console.Out.Flush();
			}
			return 0;
		}
	}
}
