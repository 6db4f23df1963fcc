// Sets the engine stand-in up for one game (data, save path, seed, server) and opens its map. Unless a
// server URL is given, it starts the web servers' stand-in (StandIn.StandInServer) and points the code at it.
using System;
using System.IO;
using StandIn;
using UnityEngine;

namespace Host
{
	public static class Game
	{
		public static Options Current;
		public static StandInServer Server;

		public static void Start(Options o)
		{
			Current = o;
			Engine.DataPath = o.DataPath;
			Engine.PersistentDataPath = o.SavePath;
			Directory.CreateDirectory(o.SavePath);
			if (o.ServerUrl == null)
			{
				Server = new StandInServer(o.ServerData, o.ServerPort);
				Console.Out.WriteLine("[server] " + Server.Url + " " + Server.DataPath);
			}
			Engine.ServerUrl = o.ServerUrl ?? Server.Url;
			Engine.Seed = o.Seed;
			// the editor tools' data folder (SaveAndReadFromFile.GetRootProjectPath; default <save>/project/)
			if (o.ProjectPath != null) SaveAndReadFromFile.RootProjectPath = o.ProjectPath + "/";
			Scenes.SceneRegistry.Register();
			Engine.SceneOpened += name => Console.Out.WriteLine("[scene] " + name);
			Engine.OpenScene("Map");
			Engine.Step();
		}
	}
}
