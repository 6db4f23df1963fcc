// The parts of the scenes that talk to the web servers: on the map, the bonus levels event (its map button
// and its panel of level buttons), the contact-us map button, the cross-promotion ad's buttons and, when the
// map has none, the coins animation that prizes use; and the
// level builder's "go to level" panel (LevelBuilderGoToLevelScene), with a scene "LevelBuilderGoToLevel"
// that holds it alone until a builder scene does.
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
	public static class WebParts
	{
		const int BonusButtons = 10;

		/// <summary>Adds the web parts to the map's canvas (after MapScene built its MapUI).</summary>
		public static void Map(Transform canvas)
		{
			MapUIPositioner pos = canvas.Find("MapUI").GetComponent<MapUIPositioner>();
			BonusEventHandler bonus = BonusPanel(canvas);
			Button open = Make.Button(pos.transform, "BonusLevelsEventButton", "Bonus levels");
			Size(open, 150f, 150f);
			open.onClick.AddListener(bonus.OpenOnClick);
			pos.BonusLevelsEventButton = open.gameObject;
			pos.TopLeftSideRects = Append(pos.TopLeftSideRects, (RectTransform)open.transform);

			Button contact = Make.Button(pos.transform, "ContactUsMapButton", "Contact us");
			Size(contact, 150f, 150f);
			ContactUsMapButton cb = contact.gameObject.AddComponent<ContactUsMapButton>();
			cb.Indication = Make.Image(contact.transform, "Indication", 50f, 50f).gameObject;
			contact.onClick.AddListener(cb.OnClick);
			pos.TopRightSideRects = Append(pos.TopRightSideRects, (RectTransform)contact.transform);

			// the coins that fly to the counter when a prize pays coins (Common.RefreshCurrency)
			if (SpinnigCoinsAnim.instance == null)
			{
				GameObject coins = Make.Rect("SpinnigCoinsAnim", canvas);
				Make.Image(coins.transform, "Image - Coin");
				coins.AddComponent<SpinnigCoinsAnim>();
			}

			CrossPromotionAd ad = canvas.Find("CrossPromotionAd").GetComponent<CrossPromotionAd>();
			ad.img.gameObject.AddComponent<Button>().onClick.AddListener(ad.OnClick);
			ad.exitButton.gameObject.AddComponent<Button>().onClick.AddListener(ad.OnClickExit);
		}

		static void Size(Component c, float w, float h) { ((RectTransform)c.transform).sizeDelta = new Vector2(w, h); }

		static RectTransform[] Append(RectTransform[] a, RectTransform r)
		{
			RectTransform[] b = new RectTransform[a.Length + 1];
			a.CopyTo(b, 0);
			b[a.Length] = r;
			return b;
		}

		// The event's panel, shut until its map button opens it; MangeStartChildren on its parent starts it
		// (BonusEventHandler.ManageStart fetches the level set).
		static BonusEventHandler BonusPanel(Transform canvas)
		{
			GameObject events = Make.Rect("MapEvents", canvas, 0f, 0f, 1080f, 1920f);
			events.AddComponent<MangeStartChildren>();
			Image panel = Make.Image(events.transform, "BonusEventPanel");
			Size(panel, 900f, 1200f);
			BonusEventHandler h = panel.gameObject.AddComponent<BonusEventHandler>();
			Make.Text(panel.transform, "Text - Title", "Bonus levels", 0f, 520f);
			h.buttons = new EventLevelButton[BonusButtons];
			for (int i = 0; i < BonusButtons; i++)
				h.buttons[i] = LevelButton(panel.transform, i + 1, -320f + 160f * (i % 5), 300f - 220f * (i / 5));
			h.NewLevelsMessage = Make.Text(panel.transform, "NewLevelsMessage", "New levels!", 0f, 420f).gameObject;
			h.NewLevelsMessage.SetActive(false);

			Image win = Make.Image(panel.transform, "WinEventPanel");
			Size(win, 800f, 600f);
			h.WinEventPanel = win.gameObject;
			Make.Text(win.transform, "Text - Title", "Bonus levels won", 0f, 220f);
			h.WinEventImages = new Image[3];
			h.WinEventTexts = new Text[3];
			for (int i = 0; i < 3; i++)
			{
				h.WinEventImages[i] = Make.Image(win.transform, "Image - prize" + (i + 1), -250f + 250f * i, 40f);
				h.WinEventTexts[i] = Make.Text(win.transform, "Text - prize" + (i + 1), "", -250f + 250f * i, -80f);
			}
			Make.Button(win.transform, "Button - WinOK", "OK", 0f, -220f);
			win.gameObject.SetActive(false);

			Make.Button(panel.transform, "Button - Close", "X", 400f, 550f).onClick.AddListener(h.CloseOnClick);
			panel.gameObject.SetActive(false);
			return h;
		}

		static EventLevelButton LevelButton(Transform parent, int n, float x, float y)
		{
			Button b = Make.Button(parent, "Bonus Level " + n, null, x, y);
			Size(b, 120f, 120f);
			EventLevelButton e = b.gameObject.AddComponent<EventLevelButton>();
			b.onClick.AddListener(e.OnLevelClick);
			e.ButtonImage = b;
			e.LevelNumber = Make.Text(b.transform, "Text - Number");
			e.Stars = new Image[3];
			for (int i = 0; i < 3; i++) e.Stars[i] = Make.Image(b.transform, "Star" + (i + 1), -40f + 40f * i, -60f);
			e.UnusedStar = Color.gray;
			b.gameObject.SetActive(false);
			return e;
		}

		/// <summary>The level builder's "go to level" panel: user id and level fields, a Get button
		/// (GetLevelWeb), an error line and a "working..." line, each shown through its parent.</summary>
		public static BlockBlast.Builder.LevelBuilderGoToLevelScene GoToLevel(Transform parent)
		{
			GameObject go = Make.Rect("GoToLevel", parent, 0f, 0f, 900f, 900f);
			BlockBlast.Builder.LevelBuilderGoToLevelScene g = go.AddComponent<BlockBlast.Builder.LevelBuilderGoToLevelScene>();
			g.UserInputField = Make.Image(go.transform, "UserInputField", 0f, 250f).gameObject.AddComponent<InputField>();
			g.LevelInputField = Make.Image(go.transform, "LevelInputField", 0f, 120f).gameObject.AddComponent<InputField>();
			Make.Button(go.transform, "Button - GetLevel", "Get level", 0f, -20f).onClick.AddListener(g.GetLevelWeb);
			GameObject error = Make.Rect("ErrorParent", go.transform, 0f, -160f, 800f, 80f);
			g.ErrorText = Make.Text(error.transform, "Text - Error");
			error.SetActive(false);
			GameObject block = Make.Rect("BlockMessageParent", go.transform, 0f, -280f, 800f, 80f);
			g.BlockMessageText = Make.Text(block.transform, "Text - BlockMessage");
			block.SetActive(false);
			return g;
		}

		/// <summary>Scene "LevelBuilderGoToLevel": the run-wide managers, a camera and the go-to-level panel.</summary>
		public static void GoToLevelScene()
		{
			Managers.Ensure();
			SceneRegistry.MainCamera();
			GameObject canvas = Make.Rect("Canvas", null, 0f, 0f, 1080f, 1920f);
			canvas.AddComponent<Canvas>();
			canvas.transform.localScale = Vector3.one * MapScene.CanvasScale;
			GoToLevel(canvas.transform);
		}
	}
}
