// Scene "GameBbl": a Bubble Shooter level. The camera shows 10 world units high (x about -2.8..2.8);
// the cannon stands on the banner's top, the grid hangs from the top bar. Start order the code needs:
// the run-wide managers, ReferanceHandler and UICreator are woken first, so the CanvasUI clone that
// UICreator.Awake makes sets the panels' instances (NoMovesPanel in Awake, UIStartObjectivesPanel in
// ManageStart) before the game's objects read them; then the scene's "Canvas" (whose MangeStartChildren
// starts TutorialInGamePanel and InstructionsPanel) comes before GameHandler, whose Start builds the level.
using System;
using System.Globalization;
using System.Text;
using BubbleShooter;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
	public static class BubbleShooterGameScene
	{
		const float CanvasScale = 10f / 960f;

		public static void Register()
		{
			Engine.SceneBuilders["GameBbl"] = Build;
			BubbleShooterPrefabs.Register();
		}

		public static void Build()
		{
			Managers.Ensure();
			Camera cam = SceneRegistry.MainCamera();
			Transform world = Canvas("CanvasWorld", cam.transform);
			world.localPosition = new Vector3(0f, 0f, 10f);
			TopPanel(world);
			if (Audio.instance == null) MapScene.AudioObject();
			ReferanceHandler refs = MapScene.References();
			Effects(refs);
			Make.Obj<UICreator>("UICreator");
			Engine.EndLoad();
			Engine.BeginLoad();

			Transform canvas = Canvas("Canvas", null);
			Make.Rect("LeftEdge", canvas, -270f, 0f, 1f, 1f);
			Make.Rect("RightEdge", canvas, 270f, 0f, 1f, 1f);
			BottomPanel(canvas);
			Instructions(canvas);
			Tutorials(canvas);
			canvas.gameObject.AddComponent<MangeStartChildren>();

			Transform top = Make.Obj("TopEdge", null, 0f, 3.55f).transform;
			Transform low = Make.Obj("LowestEdge", null, 0f, -5f).transform;
			GameGrid grid = Make.Obj<GameGrid>("GameGrid");
			grid.LeftCollider = Wall(grid.transform, "LeftCollider", -1f);
			grid.RightCollider = Wall(grid.transform, "RightCollider", 1f);
			GridMovement move = Make.Obj<GridMovement>("GridMovement");
			move.TopEdge = top;
			move.LowestEdge = low;
			grid.BallsParent = Make.Obj("BallsParent", move.transform).transform;
			GameObject bar = Make.Obj("TopBar", move.transform);
			bar.layer = BubbleShooterPrefabs.TopBarLayer;
			bar.AddComponent<BoxCollider2D>().size = new Vector2(20f, 0.4f);
			grid.TopBar = bar.transform;
			move.FirstTimeTutorialFinger = Make.Sprite(null, "TutorialFinger").gameObject.AddComponent<TutorialFinger>();
			move.FirstTimeTutorialFinger.gameObject.SetActive(false);

			PlayerHandler player = Player(refs);
			Make.Obj<InputHandler>("InputHandler");
			Make.Obj<BoostsHandler>("BoostsHandler").BoostsSprites = Make.Arts("BoostsSprites", 3);
			Make.Obj<LevelObjectives>("LevelObjectives");
			Make.Sprite(Make.Obj<SortingLayerHelper>("SortingLayerHelper").transform, "Layer");
			BubbleShooterPrefabs.Fill(Make.Obj<PrefabReferance>("PrefabReferance"));
			Make.Obj<BallsAnimations>("BallsAnimations");
			Gui(world, player);

			GameHandler game = Make.Obj<GameHandler>("GameHandler");
			game.MovesText = world.GetComponentInChildren<TextMesh>(true);
			game.randomNumbersText = RandomNumbers();
		}

		static Transform Canvas(string name, Transform parent)
		{
			GameObject c = Make.Rect(name, parent, 0f, 0f, 540f, 960f);
			c.AddComponent<Canvas>();
			c.transform.localScale = Vector3.one * CanvasScale;
			return c.transform;
		}

		// A side wall (layer 9): its inner face is at the object's x, which GameGrid sets to the play area's edge.
		static Transform Wall(Transform parent, string name, float side)
		{
			GameObject w = Make.Obj(name, parent);
			w.layer = BubbleShooterPrefabs.WallLayer;
			BoxCollider2D box = w.AddComponent<BoxCollider2D>();
			box.size = new Vector2(1f, 40f);
			box.offset = new Vector2(0.5f * side, 0f);
			return w.transform;
		}

		// The numbers GameHandler.GetNextNumber reads (thousandths, comma separated), a fixed list as a text file would be.
		static TextAsset RandomNumbers()
		{
			StringBuilder sb = new StringBuilder();
			uint x = 12345;
			for (int i = 0; i < 997; i++)
			{
				x = x * 1103515245u + 12345u;
				sb.Append(i == 0 ? "" : ",").Append(((x >> 16) % 1000).ToString(CultureInfo.InvariantCulture));
			}
			return new TextAsset(sb.ToString());
		}

		static void Effects(ReferanceHandler r)
		{
			r.ScoreText = BubbleShooterPrefabs.ScoreText();
			r.ExplodeEffect = BubbleShooterPrefabs.ExplodeEffect();
			r.BubbleExplode = BubbleShooterPrefabs.Effect("BubbleExplode");
			r.BombExplode = BubbleShooterPrefabs.Effect("BombExplode");
			r.FireballExplode = BubbleShooterPrefabs.Effect("FireballExplode");
			r.CreationEffect = BubbleShooterPrefabs.Effect("CreationEffect");
			r.CurveSprite = BubbleShooterPrefabs.Curve();
			r.BallTrail = Trail(r.transform, "BallTrail");
			r.BombTrail = Trail(r.transform, "BombTrail");
			r.FireballTrail = Trail(r.transform, "FireballTrail");
		}

		static GameObject Trail(Transform parent, string name)
		{
			GameObject t = Make.Obj(name, parent);
			t.AddComponent<TrailRenderer>();
			Make.Obj<ParticleSystem>("Particles", t.transform);
			t.SetActive(false);
			return t;
		}

		// The cannon on the banner's top: the shooting ball above it, the waiting ball (and the switch button) to its left,
		// the Super Ball and Bomb buttons of the bottom bar beside it.
		static PlayerHandler Player(ReferanceHandler refs)
		{
			PlayerHandler p = Make.Obj<PlayerHandler>("Player");
			p.Cannon = Make.Sprite(p.transform, "Cannon").transform;
			p.ShootingBallPos = Make.Obj("ShootingBallPos", p.Cannon, 0f, 0.7f).transform;
			p.WaitingBallPos = Make.Obj("WaitingBallPos", p.Cannon, -0.8f, 0.1f).transform;
			Make.Obj("LeftBoostPos", p.Cannon, -1.55f, 0.35f);
			Make.Obj("RightBoostPos", p.Cannon, 1.55f, 0.35f);
			p.BallPathParent = Make.Obj("BallPath").transform;
			p.BallPathPrefab = BubbleShooterPrefabs.PathDot();
			p.BallTrail = refs.BallTrail;
			return p;
		}

		static void Gui(Transform world, PlayerHandler player)
		{
			GameGui gui = Make.Obj<GameGui>("GameGui");
			gui.MovesText = world.GetComponentInChildren<TextMesh>(true);
			Button sw = Make.Button(world, "Button - Switch");
			((RectTransform)sw.transform).sizeDelta = new Vector2(80f, 80f);
			sw.onClick.AddPersistentListener(player, "SwitchBallOnClick");
			gui.SwitchBallButton = (RectTransform)sw.transform;
			gui.SpinnigSwitch = (RectTransform)Make.Rect("SpinnigSwitch", sw.transform, 0f, 0f, 80f, 80f).transform;
			Make.Image(gui.SpinnigSwitch, "ArrowRHolder", 30f, 0f);
			Make.Image(gui.SpinnigSwitch, "ArrowLHolder", -30f, 0f);
			gui.waitingBallBacks = new[] { Make.Sprite(player.WaitingBallPos, "WaitingBallBack"), Make.Sprite(player.WaitingBallPos, "WaitingBallArrow") };
			gui.shootingBallBacks = new[] { Make.Sprite(player.ShootingBallPos, "ShootingBallBack"), Make.Sprite(player.ShootingBallPos, "ShootingBallArrow") };
		}

		// ---- CanvasWorld/TopPanel_1: moves (left), the four objective slots, score with its bar and stars (right) ----
		static void TopPanel(Transform world)
		{
			GameObject p = Make.Rect("TopPanel_1", world, 0f, 410f, 540f, 140f);
			p.AddComponent<Image>().sprite = Make.Art("TopPanel_1");
			BubbleShooter.TopPanel top = p.AddComponent<BubbleShooter.TopPanel>();
			top.fillBarStart = 0f;
			Transform left = Make.Rect("LeftParent", p.transform, -220f, 0f, 90f, 90f).transform;
			Make.Image(left, "Image - Moves");
			Mesh(left, "Text - Moves", 0f, 0f);
			Transform right = Make.Rect("RightParent", p.transform, 220f, 0f, 90f, 90f).transform;
			Make.Text(right, "Score - Text", "0");
			Transform objs = Make.Rect("Objectives", p.transform, 0f, 15f, 280f, 70f).transform;
			for (int i = 1; i <= 4; i++)
			{
				Image o = Make.Image(objs, "Objective" + i, -105f + 70f * (i - 1), 0f);
				o.rectTransform.sizeDelta = new Vector2(60f, 60f);
				Mesh(o.transform, "Text - ObjectiveCount", 20f, -20f);
				Make.Sprite(o.transform, "Black");
				Make.Sprite(o.transform, "Image - V", 20f, -20f).gameObject.SetActive(false);
			}
			Make.Image(objs, "Image - Finger", 0f, -50f).gameObject.AddComponent<FingerScript>().gameObject.SetActive(false);
			Make.Image(p.transform, "BarBack", 0f, -55f).rectTransform.sizeDelta = new Vector2(300f, 16f);
			Make.Image(p.transform, "BarFront", 0f, -55f).rectTransform.sizeDelta = new Vector2(300f, 16f);
			float[] stars = { 0.3f, 0.7f, 1.2f };
			for (int i = 0; i < 3; i++) Make.Image(p.transform, "Star" + (i + 1), -150f + 300f * stars[i] / 1.5f, -55f);
			p.SetActive(false);
		}

		static TextMesh Mesh(Transform parent, string name, float x, float y)
		{
			GameObject go = Make.Obj(name, parent, x, y);
			go.AddComponent<MeshRenderer>();
			return go.AddComponent<TextMesh>();
		}

		// ---- Canvas/BottomPanel: menu, the three boosts (Super Ball and Bomb with their fills move beside the cannon), help ----
		static void BottomPanel(Transform canvas)
		{
			GameObject p = Make.Rect("BottomPanel", canvas, 0f, -480f, 540f, 80f);
			((RectTransform)p.transform).pivot = new Vector2(0.5f, 0f);
			p.AddComponent<Image>().sprite = Make.Art("BottomPanel");
			p.AddComponent<global::BottomPanel>();
			Make.Button(p.transform, "button - Menu", "Menu", -230f, 40f);
			string[] boosts = { "boostAparent", "boostBparent", "boostCparent" };
			for (int i = 0; i < 3; i++)
			{
				Transform b = Make.Button(p.transform, boosts[i], null, i == 2 ? 230f : -120f + 240f * i, 40f).transform;
				Make.Image(b, "BoostFront");
				Make.Image(b, "BoostEffect").gameObject.SetActive(false);
				Make.Image(b, "Image - V", 25f, 25f).gameObject.SetActive(false);
				Make.Image(b, "Image - Plus", 25f, -25f);
				Make.Text(b, "Text - ObjectiveCount", "0", 25f, -25f);
			}
			Make.Button(p.transform, "button - instructions", "?", 140f, 10f);
		}

		static void Instructions(Transform canvas)
		{
			Image back = Make.Image(canvas, "InstructionsPanel");
			back.rectTransform.sizeDelta = new Vector2(480f, 640f);
			Transform p = back.transform;
			InstructionsPanel ip = back.gameObject.AddComponent<InstructionsPanel>();
			ip.BackImage = back;
			ip.A = Make.Image(p, "Image - SuperBall", 0f, 150f);
			Make.Text(p, "Text - SuperBall", "Super Ball: burns through every bubble on its way", 0f, 100f);
			ip.B = Make.Image(p, "Image - Bomb", 0f, 30f);
			Make.Text(p, "Text - Bomb", "Bomb: blows up the bubbles around it", 0f, -20f);
			ip.C = Make.Image(p, "Image - SuperAim", 0f, -90f);
			Make.Text(p, "Text - SuperAim", "Super Aim: shows the whole path for three shots", 0f, -140f);
			Button x = Make.Button(p, "Button - Exit", "X", 205f, 285f);
			ip.xButton = x.image;
			x.onClick.AddPersistentListener(ip, "OnClickClosePanel");
			back.gameObject.SetActive(false);
		}

		// An element's tutorial: TutorialInGamePanel maps each child to the BallObjectType of its name.
		static readonly string[] TutorialKinds =
		{
			"WOOD_BUBBLE: wood bubbles only break with a boost",
			"ICE_BUBBLE: pop a bubble next to the ice to free the bubble inside",
			"CLOUD: a cloud holds up what hangs from it and bursts when a bubble beside it pops",
			"SPIKE: a bubble that lands next to a spike bursts",
			"BALLOON: a balloon floats; hit it with its own colour",
			"RESCUE: drop the chickens to rescue them",
			"CHANGE_COLOR: this bubble changes its colour",
			"CHAIN_LOCK: chains hold bubbles until they break",
		};

		static void Tutorials(Transform canvas)
		{
			Image back = Make.Image(canvas, "TutorialInGamePanel");
			back.rectTransform.sizeDelta = new Vector2(480f, 400f);
			TutorialInGamePanel t = back.gameObject.AddComponent<TutorialInGamePanel>();
			foreach (string k in TutorialKinds)
			{
				string[] parts = k.Split(new[] { ": " }, 2, StringSplitOptions.None);
				Transform child = Make.Rect(parts[0], back.transform, 0f, 0f, 440f, 300f).transform;
				Make.Image(child, "Image - " + parts[0], 0f, 60f);
				Make.Text(child, "Text - Tutorial", parts[1], 0f, -40f);
				child.gameObject.SetActive(false);
			}
			Make.Button(back.transform, "Button - OK", "OK", 0f, -160f).onClick.AddPersistentListener(t, "OnClickClosePanel");
			back.gameObject.SetActive(false);
		}
	}
}
