// Scene "BlockBlast2Game": one level of Block Blast Two. GameHandler reads the level the map handed over
// (GameHandler.LevelJson), builds the 9 x 9 board under BoardParent and the top and bottom bars under
// "Canvas"; the shared panels come from the CanvasUI prefab that UICreator makes. World units as on the
// map: the screen is 5.63 wide and 10 high, the board 5.4 wide (tiles 0.6 apart) between the bars, on
// its own world-space canvas (the elements scale their flying copies by it).
using BlockBlastTwo;
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
	public static class BlockBlast2GameScene
	{
		const float CanvasW = 540f, CanvasH = 960f, BoardUnits = 720f, BoardWorld = 5.4f;

		public static void Build()
		{
			Managers.Ensure();
			if (Audio.instance == null) MapScene.AudioObject();
			Camera cam = SceneRegistry.MainCamera();
			cam.gameObject.AddComponent<ShockWaveCamera>().mat = new Material(Shader.Find("ShockWave"));

			// The shared panels first: scripts start in the order they woke, so their ManageStart
			// (MangeStartChildren.Start) runs before GameHandler.Start, which reads
			// UIStartObjectivesPanel.instance; BoostsHandler.OnEnable reads NoMovesPanel.instnace.
			Make.Obj<UICreator>("UICreator");

			// Awake order is creation order: the references, sorting layers and board come before
			// BreakEffect, whose Awake cuts its shards (with the blocks' picture, at the tile size).
			BlockBlastTwo.ReferanceHandler refs = Make.Obj<BlockBlastTwo.ReferanceHandler>("ReferanceHandler");
			BlockBlast2Prefabs.FillReferences(refs, refs.transform);
			Make.Sprite(Make.Obj<SortingLayerHelper>("SortingLayerHelper").transform, "Layer");
			BlockBlast2Prefabs.FillElements(Make.Obj<PrefabsReferance>("PrefabsReferance"));
			Make.Obj<TasksManager>("TasksManager");
			Make.Obj<GameState>("GameState");
			Make.Obj<LevelObjectives>("LevelObjectives");
			Board board = Make.Obj<Board>("Board");
			GameObject boardCanvas = Make.Rect("BoardCanvas", null, 0f, 0f, BoardUnits, BoardUnits);
			boardCanvas.AddComponent<UnityEngine.Canvas>();
			boardCanvas.transform.localScale = Vector3.one * (BoardWorld / BoardUnits);
			board.BoardParent = (RectTransform)Make.Rect("BoardParent", boardCanvas.transform, 0f, 0f, BoardUnits, BoardUnits).transform;
			board.TilePrefab = BlockBlast2Prefabs.Tile();
			board.EmptyImage = BlockBlast2Prefabs.EmptyImage();
			BoostCombineEffect combine = Make.Obj<BoostCombineEffect>("BoostCombineEffect");
			combine.durationA = 0.2f; combine.durationB = 0.1f; combine.durationC = 0.2f; combine.durationD = 0.2f; combine.spins = 1f;
			Make.Obj<BreakEffect>("BreakEffect").template = BlockBlast2Prefabs.BreakTemplate();
			SpreadingIceEffect spread = Make.Obj<SpreadingIceEffect>("SpreadingIceEffect");
			spread.spriteHolder = Make.Sprite(spread.transform, "Spreading");
			spread.IceSprite = Make.Sprite(spread.transform, "IceSprite");
			spread.IceMask = Make.Obj<SpriteMask>("IceMask", spread.transform);
			spread.IceMask.sprite = Make.Art("IceMask");
			spread.ParticleEffect = Make.Obj<ParticleSystem>("ParticleEffect", spread.transform);
			BoostsHandler boosts = Make.Obj<BoostsHandler>("BoostsHandler");
			boosts.BoostsSprites = new[] { Make.Art("Wand"), Make.Art("Hammer"), Make.Art("Brush") };
			boosts.BoostAnimator = Make.Obj<Animator>("BoostAnimator");

			// The level's own canvas: the bars go here; its panels are started by MangeStartChildren
			// (made before GameHandler, so its Start runs first and TutorialInGamePanel.instance is set).
			Transform canvas = Canvas();
			GameObject tutorial = Make.Image(canvas, "TutorialInGamePanel").gameObject;
			((RectTransform)tutorial.transform).sizeDelta = new Vector2(480f, 640f);
			Make.Button(tutorial.transform, "Button - Exit", "X", 205f, 285f).onClick.AddListener(tutorial.AddComponent<BlockBlastTwo.TutorialInGamePanel>().OnClickClosePanel);
			tutorial.SetActive(false);
			Instructions(canvas);
			Button skip = Make.Button(canvas, "Button - TapToSkip", "Tap to skip", 0f, -300f);
			skip.gameObject.SetActive(false);

			GameHandler game = Make.Obj<GameHandler>("GameHandler");
			skip.onClick.AddListener(game.TapToSkipEndGameBoostOnClick);
			game.TapToSkipEndGameBoostButton = skip.gameObject;
			GameObject bottomEffect = Make.Obj<ParticleSystem>("BottomCubesExplosionEffect", null, 0f, -4f).gameObject;
			bottomEffect.SetActive(false);
			Make.Set(game, "BottomCubesExplosionEffect", bottomEffect);
			GameObject finger = Make.Sprite(null, "TutorialFinger").gameObject;
			finger.SetActive(false);
			Make.Set(game, "tutorialFinger", finger);
			GameObject level1 = Make.Sprite(null, "Level1Tutorial").gameObject;
			level1.SetActive(false);
			Make.Set(game, "level1tutorial", level1);
			Make.Obj<BlockBlastTwo.TouchListener>("TouchListener");
		}

		static Transform Canvas()
		{
			GameObject c = Make.Rect("Canvas", null, 0f, 0f, CanvasW, CanvasH);
			c.AddComponent<UnityEngine.Canvas>();
			c.AddComponent<MangeStartChildren>();
			c.transform.localScale = Vector3.one * (10f / CanvasH);
			return c.transform;
		}

		/// <summary>The boosters' help panel the BoostsHandlers open (not in CanvasUI); hidden until shown.</summary>
		public static InstructionsPanel Instructions(Transform canvas)
		{
			GameObject go = Make.Rect("InstructionsPanel", canvas, 0f, 0f, 480f, 640f);
			go.SetActive(false);
			InstructionsPanel p = go.AddComponent<InstructionsPanel>();
			p.BackImage = go.AddComponent<Image>();
			Make.Text(go.transform, "Text - Title", "Boosters", 0f, 270f);
			string[] names = { "A", "B", "C" };
			string[] help = { "Magic Wand: breaks one block", "Blasting Hammer: breaks a 3 x 3 area", "Rainbow Brush: paints a 3 x 3 area one colour" };
			for (int i = 0; i < 3; i++)
			{
				Image img = Make.Image(go.transform, "Image - " + names[i], -160f, 150f - 130f * i);
				Make.Text(go.transform, "Text - " + names[i], help[i], 40f, 150f - 130f * i);
				Make.Set(p, names[i], img);
			}
			Button exit = Make.Button(go.transform, "Button - Exit", "X", 205f, 285f);
			exit.onClick.AddListener(p.OnClickClosePanel);
			p.xButton = exit.image;
			return p;
		}
	}
}
