using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Big2Host {
	/// <summary>
	/// The start: `dotnet run --project host -- [--scene NAME] [--seed N] [--log] [--prefs FILE] [--server HOST]`.
	/// Reads one command a line from standard input while the frame loop runs; see DESIGN for the commands.
	/// </summary>
	public static class Program {
		public static int Main(string[] args) {
			string scene = null, prefs = "playerprefs.txt", server = "localhost";
			int? seed = null;
			bool log = false;
			for (int i = 0; i < args.Length; i++) {
				switch (args[i]) {
				case "--scene": scene = args[++i]; break;
				case "--seed": seed = int.Parse(args[++i]); break;
				case "--log": log = true; break;
				case "--prefs": prefs = args[++i]; break;
				case "--server": server = args[++i]; break;
				default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
				}
			}
			BlockingCollection<string> lines = new BlockingCollection<string>();
			new Thread(() => {
				string line;
				while ((line = Console.ReadLine()) != null) lines.Add(line);
				lines.Add("quit");
			}) { IsBackground = true }.Start();
			Host host = new Host(Console.Out, scene, seed, log, prefs, server);
			while (true) {
				string line;
				if (!lines.TryTake(out line)) { host.Frame(); continue; }
				Console.Out.WriteLine("> " + line);
				if (!host.Command(line)) return 0;
			}
		}
	}
}
