// The scenes and prefabs the game's code opens by name, each built in code (no scene files exist).
using StandIn;
using UnityEngine;

namespace Host.Scenes
{
	public static class SceneRegistry
	{
		public static void Register()
		{
			Engine.SceneBuilders["Map"] = MapScene.Build;
			Engine.SceneBuilders["BlockBlast2Game"] = BlockBlast2GameScene.Build;
			Engine.SceneBuilders["LevelBuilderGoToLevel"] = WebParts.GoToLevelScene;
			Engine.SceneBuilders["HillEventMap"] = HillEventMapScene.Build;
			Engine.SceneBuilders["BrickBreaker"] = BrickBreakerScene.Build;
			BubbleShooterGameScene.Register();
			MatchThree2GameScene.Register();
			CanvasUIPrefab.Register();
			ToolsScenes.Register();
		}

		/// <summary>An orthographic main camera, as every scene has.</summary>
		public static Camera MainCamera()
		{
			GameObject go = new GameObject("Main Camera");
			go.tag = "MainCamera";
			go.transform.position = new Vector3(0f, 0f, -10f);
			return go.AddComponent<Camera>();
		}
	}
}
