// Scene "HillEventMap": the hill event's one-screen map (opened from the map's HillEventButton in the
// HILL_EVENT mode). EventHillManager lays out 15 EventLevelButtons on a hill path, turns the stars of won
// levels into coins in its chest, pays the coins into "cur" once level 15 is won (WinEventPanel) and goes
// back to the map on exit. ScrollOneMap drags the map; the background covers the screen
// (BackgroundSizeByScreen). Same canvas as the map: 1080 x 1920 units shown as 10 world units high.
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
	/// <summary>
	/// Builds the hill event scene in one pass. It first creates the shared managers, the camera,
	/// Common, the references and the IAP controller. It then makes a scaled canvas whose MapParent
	/// holds the draggable background and the level buttons, and a fixed UI layer with lives,
	/// coins, timer, chest, win, forced-exit and instructions panels. Each piece is handed to
	/// EventHillManager or ScrollOneMap through their fields or through persistent listeners that
	/// name their methods, so both find their parts already set when they start. UICreator is
	/// created last, after every panel exists.
	/// </summary>
	public static class HillEventMapScene
	{
		/// <summary>
		/// Sets both the length of the button array and the number of buttons laid out, so the loop
		/// and the array always match.
		/// </summary>
		public const int Levels = 15;

		public static void Build()
		{
			// Ensure returns early once AnalyticsHandler.instance exists, so entering this scene
			// after the map adds no second Managers object.
			Managers.Ensure();
			SceneRegistry.MainCamera();
			Common common = Make.Obj<Common>("Common");
			MapScene.References();
			Make.Obj<IAPController>("IAPController");

			GameObject canvasGo = Make.Rect("Canvas", null, 0f, 0f, 1080f, 1920f);
			canvasGo.AddComponent<Canvas>();
			// CanvasScale is 10/1920, so the 1920-unit canvas height becomes 10 world units, the
			// same as on the map.
			canvasGo.transform.localScale = Vector3.one * MapScene.CanvasScale;
			Transform canvas = canvasGo.transform;

			ScrollOneMap scroll = Make.Obj<ScrollOneMap>("ScrollOneMap");
			Transform mapParent = Make.Rect("MapParent", canvas, 0f, 0f, 1080f, 1920f).transform;
			scroll.MapParent = mapParent;
			scroll.refCanvasRect = (RectTransform)canvas;
			Image back = Make.Image(mapParent, "hill_map");
			// The background starts at 540 x 1000 units; BackgroundSizeByScreen is added right
			// after to resize it to the screen.
			back.rectTransform.sizeDelta = new Vector2(540f, 1000f);
			back.gameObject.AddComponent<BackgroundSizeByScreen>();
			scroll.refMapRect = back.rectTransform;

			EventHillManager hill = Make.Obj<EventHillManager>("EventHillManager");
			hill.buttons = new EventLevelButton[Levels];
			// Buttons zigzag by cycling these x values while each level rises 115 units: level 1
			// is at (-250, -800), level 2 at (0, -685), level 3 at (250, -570), level 4 at (0,
			// -455), and level 15 (i = 14, 14 % 4 = 2) at (250, 810).
			float[] xs = { -250f, 0f, 250f, 0f };
			for (int i = 0; i < Levels; i++)
				hill.buttons[i] = LevelButton(mapParent, i + 1, xs[i % 4], -800f + 115f * i);

			Transform ui = Make.Rect("HillUI", canvas, 0f, 0f, 1080f, 1920f).transform;
			GameObject hearts = Make.Rect("HeartsBar", ui, -440f, 880f, 200f, 100f);
			LivesUI lives = hearts.AddComponent<LivesUI>();
			lives.LivesCountText = Make.Text(hearts.transform, "Text - Lives");
			lives.LivesTimeText = Make.Text(hearts.transform, "Text - LivesTime");
			Make.Button(hearts.transform, "Button - FillLives").onClick.AddListener(lives.OnClickFillLives);
			// This scene's own Common gets the coin text, because a new Common is created above
			// for this scene.
			common.CurrencyText = Make.Text(ui, "Text - Coins", "", -440f, 770f);
			hill.TreeMapTime = Make.Text(ui, "Text - Time", "", 0f, 880f);
			hill.CollectedCoinsText = Make.Text(ui, "Text - CollectedCoins", "", 0f, 800f);
			// The persistent listener names the method as a string, so it has to match a method on
			// EventHillManager.
			Make.Button(ui, "Button - BackToMap", "Map", 440f, 880f).onClick.AddPersistentListener(hill, "ExitEventOnClick");

			// The chest the won stars drop into, turning into coins.
			Image chest = Make.Image(ui, "Chest");
			chest.rectTransform.sizeDelta = new Vector2(200f, 200f);
			chest.gameObject.AddComponent<Animator>();
			// Three hidden item images sit above the chest at x = -60, 0 and 60.
			for (int i = 1; i <= 3; i++) Make.Image(chest.transform, "item" + i, -60f + 60f * (i - 1), 60f).gameObject.SetActive(false);
			hill.Chest = chest.transform;
			hill.StarCoinEffect = Make.Obj("StarCoinEffect", ui);
			hill.StarCoinEffect.AddComponent<ParticleSystem>();
			hill.StarCoinEffect.SetActive(false);
			// The blocker is sized to the whole 1080 x 1920 canvas and starts hidden.
			hill.Blocker = Make.Image(ui, "Blocker").gameObject;
			hill.Blocker.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(1080f, 1920f);
			hill.Blocker.SetActive(false);

			// Shown when level 15 is won: the collected coins, paid into "cur".
			Transform win = Panel(ui, "WinEventPanel", "Hill event won");
			hill.WinEventImages = new Image[3];
			hill.WinEventTexts = new Text[3];
			for (int i = 0; i < 3; i++)
			{
				// The three prizes sit in a row at x = -150, 0 and 150, each with its text 80
				// units below its image.
				hill.WinEventImages[i] = Make.Image(win, "Image - Prize" + (i + 1), -150f + 150f * i, 60f);
				hill.WinEventTexts[i] = Make.Text(win, "Text - Prize" + (i + 1), "", -150f + 150f * i, -20f);
			}
			Make.Button(win, "Button - Collect", "Collect", 0f, -200f).onClick.AddPersistentListener(hill, "OnClickWinPanelButton");
			hill.WinEventPanel = win.gameObject;

			Transform over = Panel(ui, "ForceExitPanel", "The event is over");
			Make.Button(over, "Button - OK", "OK", 0f, -200f).onClick.AddPersistentListener(hill, "ExitEventOnClick");
			hill.ForceExitPanel = over.gameObject;

			hill.InstructionsPanel = Instructions(ui, hill);
			// The scroll and hill components are listed on the canvas's KeepEnabled.
			canvasGo.AddComponent<KeepEnabled>().keepAlive = new MonoBehaviour[] { scroll, hill };
			Make.Obj<UICreator>("UICreator");
		}

		/// <summary>
		/// Makes a 900 x 1100 panel image with its title 450 units up, deactivates it and returns
		/// its transform so callers can add buttons to it.
		/// </summary>
		static Transform Panel(Transform parent, string name, string title)
		{
			Image bg = Make.Image(parent, name);
			bg.rectTransform.sizeDelta = new Vector2(900f, 1100f);
			Make.Text(bg.transform, "Text - Title", title, 0f, 450f);
			bg.gameObject.SetActive(false);
			return bg.transform;
		}

		// A MenuPanel of this scene, inactive until EventHillManager shows it; its Awake reads the inspector fields.
		static MenuPanel Instructions(Transform ui, EventHillManager hill)
		{
			Transform p = Panel(ui, "InstructionsPanel", "Win the hill levels: each star becomes a coin");
			InstructionsPanel panel = p.gameObject.AddComponent<InstructionsPanel>();
			// The panel's own background image becomes BackImage; A, B and C form a row at x =
			// -200, 0 and 200.
			panel.BackImage = p.GetComponent<Image>();
			panel.A = Make.Image(p, "A", -200f, 100f);
			panel.B = Make.Image(p, "B", 0f, 100f);
			panel.C = Make.Image(p, "C", 200f, 100f);
			Button exit = Make.Button(p, "Button - Exit", "X", 400f, 500f);
			exit.onClick.AddPersistentListener(panel, "OnClickClosePanel");
			panel.xButton = exit.image;
			// "Don't show again" goes to EventHillManager, not to the panel, while the X button
			// closes the panel itself.
			Make.Button(p, "Button - NeverShow", "Don't show again", 0f, -300f).onClick.AddPersistentListener(hill, "NeverShowOnClick");
			return panel;
		}

		static EventLevelButton LevelButton(Transform parent, int n, float x, float y)
		{
			GameObject go = Make.Rect("Level " + n, parent, x, y, 120f, 120f);
			// The object stays inactive while its components are added and filled, so their Awake
			// runs only at SetActive(true) below, with every field already set.
			go.SetActive(false);
			go.AddComponent<Image>().sprite = Make.Art("EventLevelButton");
			Button button = go.AddComponent<Button>();
			EventLevelButton lb = go.AddComponent<EventLevelButton>();
			button.onClick.AddPersistentListener(lb, "OnLevelClick");
			lb.ButtonImage = button;
			lb.LevelNumber = Make.Text(go.transform, "Text - Number");
			lb.Stars = new Image[3];
			for (int i = 0; i < 3; i++) lb.Stars[i] = Make.Image(go.transform, "Star" + (i + 1), -40f + 40f * i, -60f);
			lb.UnusedStar = Color.gray;
			lb.ImageIndication = Make.Image(go.transform, "Indication");
			go.SetActive(true);
			return lb;
		}
	}
}
