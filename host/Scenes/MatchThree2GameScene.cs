// Scene "MatchThree2Game": one level of Match Three Two. GameHandler reads the level the map handed over
// (GameHandler.LevelJson), builds the 9 x 9 board under the "Canvas" (BoardParent) and the top and bottom
// bars there; the shared panels come from the CanvasUI prefab that UICreator makes. World units as on the
// map: the screen is 5.63 wide and 10 high, the board 5.42 wide (tiles 0.6 apart) between the bars.
using MatchThreeTwo;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
	public static class MatchThree2GameScene
	{
		const float CanvasW = 540f, CanvasH = 960f, BoardUnits = 520f;

		// Element kinds whose first appearance opens TutorialInGamePanel (children named after
		// PlayObjectType values; "X_A,..." stands for the colours A..F of one kind).
		static readonly string[] Tutorials =
		{
			"BOX", "LEGO_WHITE", "BUBBLE", "FRONT_ICE", "JAIL", "SPREADING", "TOY", "LEGO_COLOR_A,LEGO_COLOR_B", "CUBE_CHANGE_COLOR",
			"JAR_COLOR_A,JAR_COLOR_B", "JAR_ALL_COLOR", "CHICK_EGG", "CHOCOLATE_EGG", "DUCK", "KIWI", "JELLY",
		};

		public static void Register()
		{
			Engine.SceneBuilders["MatchThree2Game"] = Build;
		}

		public static void Build()
		{
			Managers.Ensure();
			Camera cam = SceneRegistry.MainCamera();
			cam.gameObject.AddComponent<ShockWaveCamera>().mat = new Material(Shader.Find("ShockWave"));

			// The shared panels first: their MangeStartChildren must start before GameHandler, which
			// reads UIStartObjectivesPanel.instance in Start, and Starts run in the order the scripts
			// woke. So the UICreator is woken (and makes CanvasUI) before the rest of the scene is made.
			Make.Obj<UICreator>("UICreator");
			Engine.EndLoad();
			Engine.BeginLoad();

			MatchThreeTwo.ReferanceHandler refs = Make.Obj<MatchThreeTwo.ReferanceHandler>("ReferanceHandler");
			MatchThree2Prefabs.FillReferences(refs);
			Make.Sprite(Make.Obj<SortingLayerHelper>("SortingLayerHelper").transform, "Layer");
			MatchThree2Prefabs.FillElements(Make.Obj<PrefabsReferance>("PrefabsReferance"));
			Make.Obj<TasksManager>("TasksManager");
			Make.Obj<GameState>("GameState");
			Make.Obj<LevelObjectives>("LevelObjectives");

			// The level's canvas: board, bars and the level's own panels. Its MangeStartChildren is
			// made before GameHandler, so TutorialInGamePanel.instance is set when GameHandler starts.
			Transform canvas = Canvas();
			Board board = Make.Obj<Board>("Board");
			board.BoardParent = (RectTransform)Make.Rect("BoardParent", canvas, 0f, 0f, BoardUnits, BoardUnits).transform;
			board.TilePrefab = MatchThree2Prefabs.Tile();
			board.EmptyImage = MatchThree2Prefabs.EmptyImage();
			BoostCombineEffect combine = Make.Obj<BoostCombineEffect>("BoostCombineEffect");
			combine.durationA = 0.2f; combine.durationB = 0.1f; combine.durationC = 0.2f; combine.durationD = 0.2f; combine.spins = 1f;
			SpreadingIceEffect ice = Make.Obj<SpreadingIceEffect>("SpreadingIceEffect");
			ice.IceSprite = Make.Sprite(ice.transform, "IceSprite");
			ice.IceMask = Make.Obj<SpriteMask>("IceMask", ice.transform);
			ice.ParticleEffect = Make.Obj<ParticleSystem>("ParticleEffect", ice.transform);
			ice.spriteHolder = Make.Sprite(ice.transform, "spriteHolder");
			BoostsHandler boosts = Make.Obj<BoostsHandler>("BoostsHandler");
			boosts.BoostsSprites = new[] { Make.Art("Wand"), Make.Art("Hammer"), Make.Art("Brush") };
			boosts.BoostAnimator = Make.Obj<Animator>("BoostAnimator");

			TutorialPanel(canvas);
			Instructions(canvas);
			Button skip = Make.Button(canvas, "Button - TapToSkip", "Tap to skip", 0f, -300f);
			skip.gameObject.SetActive(false);
			GameObject shuffle = Make.Text(canvas, "Text - Shuffle", "Shuffle!").gameObject;
			shuffle.SetActive(false);
			CheerText cheer = Cheer();

			GameHandler game = Make.Obj<GameHandler>("GameHandler");
			skip.onClick.AddListener(game.TapToSkipEndGameBoostOnClick);
			game.TapToSkipEndGameBoostButton = skip.gameObject;
			game.cheerText = cheer;
			game.EndGameItemsParticels = Make.Obj<ParticleSystem>("EndGameItemsParticels").gameObject;
			game.EndGameItemsParticels.SetActive(false);
			Make.Set(game, "ShuffleMessage", shuffle);
			GameObject finger = Make.Sprite(null, "TutorialFinger").gameObject;
			finger.SetActive(false);
			Make.Set(game, "tutorialFinger", finger);
			Make.Obj<MatchThreeTwo.TouchListener>("TouchListener");
		}

		static Transform Canvas()
		{
			GameObject c = Make.Rect("Canvas", null, 0f, 0f, CanvasW, CanvasH);
			c.AddComponent<UnityEngine.Canvas>();
			c.AddComponent<MangeStartChildren>();
			c.transform.localScale = Vector3.one * (10f / CanvasH);
			return c.transform;
		}

		/// <summary>The panel that tells of an element the first time it is on the board: one child per kind.</summary>
		static void TutorialPanel(Transform canvas)
		{
			Transform t = Make.Rect("TutorialInGamePanel", canvas, 0f, 0f, 480f, 640f).transform;
			TutorialInGamePanel tip = t.gameObject.AddComponent<TutorialInGamePanel>();
			tip.PanelBack = t.gameObject.AddComponent<Image>();
			foreach (string kind in Tutorials)
			{
				Transform k = Make.Rect(kind, t, 0f, 40f, 440f, 400f).transform;
				Make.Image(k, "Image - Element", 0f, 80f).sprite = Make.Art(kind.Split(',')[0]);
				Make.Text(k, "Text - Description", "New: " + kind.Split(',')[0].Replace("_A", "").Replace('_', ' ').ToLowerInvariant(), 0f, -80f);
				k.gameObject.SetActive(false);
			}
			tip.descriptionBack = Make.Image(t, "Image - Description", 0f, -220f);
			Button exit = Make.Button(t, "Button - Exit", "X", 205f, 285f);
			exit.onClick.AddListener(tip.OnClickClosePanel);
			tip.exitBtn = exit.image;
			t.gameObject.SetActive(false);
		}

		/// <summary>The boosters' help panel BoostsHandler opens (not in CanvasUI); hidden until shown.</summary>
		static void Instructions(Transform canvas)
		{
			GameObject go = Make.Rect("InstructionsPanel", canvas, 0f, 0f, 480f, 640f);
			go.SetActive(false);
			InstructionsPanel p = go.AddComponent<InstructionsPanel>();
			p.BackImage = go.AddComponent<Image>();
			Make.Text(go.transform, "Text - Title", "Boosters", 0f, 270f);
			string[] names = { "A", "B", "C" };
			string[] help = { "Magic Wand: breaks one piece", "Hammer: breaks a 3 x 3 area", "Brush: paints a 3 x 3 area one colour" };
			for (int i = 0; i < 3; i++)
			{
				Image img = Make.Image(go.transform, "Image - " + names[i], -160f, 150f - 130f * i);
				Make.Text(go.transform, "Text - " + names[i], help[i], 40f, 150f - 130f * i);
				Make.Set(p, names[i], img);
			}
			Button exit = Make.Button(go.transform, "Button - Exit", "X", 205f, 285f);
			exit.onClick.AddListener(p.OnClickClosePanel);
			p.xButton = exit.image;
		}

		/// <summary>The cheer shown after a good move ("Great", "Amazing", "Incredible").</summary>
		static CheerText Cheer()
		{
			SpriteRenderer r = Make.Sprite(null, "CheerText");
			CheerText c = r.gameObject.AddComponent<CheerText>();
			c.selfRend = r;
			c.selfRend.material = new Material(Shader.Find("Cheer"));
			c.selfMask = Make.Obj<SpriteMask>("Mask", r.transform);
			c.glow = Make.Sprite(r.transform, "Glow").transform;
			c.glow.gameObject.SetActive(false);
			c.particles = Make.Obj<ParticleSystem>("Particles", r.transform).gameObject;
			c.particles.SetActive(false);
			c.textsSprites = new[] { Make.Art("Great"), Make.Art("Amazing"), Make.Art("Incredible") };
			c.showSpeed = 0.3f; c.glowSpeed = 0.3f; c.showWait = 0.5f;
			r.gameObject.SetActive(false);
			return c;
		}
	}
}
