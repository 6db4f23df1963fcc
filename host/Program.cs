// The start: plays the engine's part for the game's scripts. It opens the "Map" scene of the game named on
// the command line, then reads commands, one a line, from standard input (see README.md).
using System;
using System.Globalization;
using System.IO;
using StandIn;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Options o;
			try { o = Options.Parse(args); }
			catch (ArgumentException e) { Console.Error.WriteLine(e.Message); Console.Error.WriteLine(Options.Usage); return 2; }
			Game.Start(o);
			Commands c = new Commands();
			string line;
			while (!Engine.QuitRequested && (line = Console.In.ReadLine()) != null)
				c.Run(line);
			PlayerPrefs.Save();
			return 0;
		}
	}

	public class Options
	{
		public const string Usage = "usage: Host <BlockBlast2|MatchThree2|BubbleShooter> [--data DIR] [--save DIR] [--seed N] [--server URL] [--server-data DIR] [--server-port N] [--project DIR]";
		public string Game;
		public string DataPath;
		public string SavePath;
		public int Seed = 1;
		public string ServerUrl;
		public string ServerData;
		public int ServerPort;
		public string ProjectPath;

		public static Options Parse(string[] args)
		{
			Options o = new Options();
			for (int i = 0; i < args.Length; i++)
			{
				string a = args[i];
				string Next() { if (i + 1 >= args.Length) throw new ArgumentException(a + " needs a value"); return args[++i]; }
				switch (a)
				{
					case "--data": o.DataPath = Next(); break;
					case "--save": o.SavePath = Next(); break;
					case "--seed": o.Seed = int.Parse(Next(), CultureInfo.InvariantCulture); break;
					case "--server": o.ServerUrl = Next(); break;
					case "--server-data": o.ServerData = Next(); break;
					case "--server-port": o.ServerPort = int.Parse(Next(), CultureInfo.InvariantCulture); break;
					case "--project": o.ProjectPath = Path.GetFullPath(Next()); break;
					default:
						if (a.StartsWith("--") || o.Game != null) throw new ArgumentException("unknown argument: " + a);
						o.Game = a;
						break;
				}
			}
			if (o.Game == null) throw new ArgumentException("no game named");
			string root = RepoRoot();
			o.DataPath = Path.GetFullPath(o.DataPath ?? Path.Combine(root, "Assets", o.Game));
			if (!Directory.Exists(o.DataPath)) throw new ArgumentException("no data for " + o.Game + " at " + o.DataPath);
			o.SavePath = Path.GetFullPath(o.SavePath ?? Path.Combine(root, "save", o.Game));
			o.ServerData = Path.GetFullPath(o.ServerData ?? Path.Combine(o.SavePath, "server"));
			return o;
		}

		/// <summary>The folder that holds host/ (found upwards from the program, then from the working folder).</summary>
		public static string RepoRoot()
		{
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (File.Exists(Path.Combine(d.FullName, "host", "Host.csproj"))) return d.FullName;
			return Directory.GetCurrentDirectory();
		}
	}
}
