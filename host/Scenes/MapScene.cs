// Scene "Map": the shared level map of every game.
using UnityEngine;

namespace Host.Scenes
{
	public static class MapScene
	{
		public static void Build()
		{
			SceneRegistry.MainCamera();
		}
	}
}
