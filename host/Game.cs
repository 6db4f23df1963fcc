// Sets the engine stand-in up for one game (data, save path, seed, server) and opens its map.
using System;
using System.IO;
using StandIn;
using UnityEngine;

namespace Host
{
	public static class Game
	{
		public static Options Current;

		public static void Start(Options o)
		{
			Current = o;
			Engine.DataPath = o.DataPath;
			Engine.PersistentDataPath = o.SavePath;
			Directory.CreateDirectory(o.SavePath);
			Engine.ServerUrl = o.ServerUrl;
			Engine.Seed = o.Seed;
			Scenes.SceneRegistry.Register();
			Engine.SceneOpened += name => Console.Out.WriteLine("[scene] " + name);
			Engine.OpenScene("Map");
			Engine.Step();
		}
	}
}
