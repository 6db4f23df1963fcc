// Scene "Map": the shared level map of every game. The map canvas is 1080 x 1920 units shown as 10 world
// units high, so world positions in `show` read as on a phone screen 5.6 wide and 10 high.
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
	/// <summary>
	/// Builds the map scene that every game shares. It first creates the run-wide managers, camera,
	/// audio, Common, references and service objects, plus UICreator so the panels start before the
	/// map. It then adds a scaled canvas with MapDrag, three map tiles under MapParent, the level
	/// button prefab, the piggy bank button, an avatar and the decor. Last come the UI layer, which
	/// fills MapUIPositioner's corner stacks and then lets MapFeatures append the event buttons,
	/// and WebParts. HillEventMapScene reuses CanvasScale and References.
	/// </summary>
	public static class MapScene
	{
		/// <summary>
		/// 10 / 1920 is about 0.0052, so the 1080 x 1920 canvas becomes 5.625 x 10 world units.
		/// </summary>
		public const float CanvasScale = 10f / 1920f;
		/// <summary>
		/// Each name becomes a child AudioSource of the Audio object, with the clip of the same
		/// name loaded from Resources.
		/// </summary>
		static readonly string[] Sounds =
		{
			"Bat", "BlockBlast-Bomb", "BlockBlast-ChangeType", "BlockBlast-Drop", "BlockBlast-Lightning", "BlockBlast-Match", "BlockBlast-Rocket",
			"BlockBlast2-2ColorDestroy", "BlockBlast2-Beam", "BlockBlast2-BoostCreation", "BlockBlast2-Drop", "BlockBlast2-EndGameProjectile",
			"BlockBlast2-Match", "BlockBlast2-alien", "BlockBlast2-bottlehit", "BlockBlast2-bubblepop", "BlockBlast2-chocolateegg",
			"BlockBlast2-cubechange", "BlockBlast2-egghit", "BlockBlast2-glasshit", "BlockBlast2-icehit", "BlockBlast2-jarfallitems",
			"BlockBlast2-slicefruit", "BlockBlast2-toast", "BlockBlast2-vault_duck", "BoostClicked", "BoostReady", "Click", "GameLose",
			"GameWin", "GameWinAnouncment", "Match3_match_", "Match3_shine_bing", "Match3_shine_raise", "Match3_stripes",
			"ObjectiveAnouncment", "OutOfMoves", "Pop", "ShootBall", "StarAchived", "SwapBall", "SwishIn", "coins_pop"
		};

		public static void Build()
		{
			Managers.Ensure();
			SceneRegistry.MainCamera();
			AudioObject();
			// Common must exist before MapUI runs, since MapUI finds it with FindObjectOfType and
			// wires its buttons to it.
			Make.Obj<Common>("Common");
			References();
			Make.Obj<IAPController>("IAPController");
			Make.Obj<NotificationHandler>("NotificationHandler");
			Make.FillSprites(Make.Obj<ContactUsHandler>("ContactUsHandler"));
			// the panels wake (and so start) before the map, whose start may open the first queued popup
			Make.Obj<UICreator>("UICreator");

			Transform canvas = Canvas("Canvas");
			MapDrag drag = Make.Obj<MapDrag>("MapDrag");
			drag.refCanvasRect = (RectTransform)canvas;
			Transform mapParent = Make.Rect("MapParent", canvas, 0, 0, 1080, 1920).transform;
			drag.MapParent = mapParent;
			MapPositioner positioner = Make.Obj<MapPositioner>("MapPositioner");
			// Makes three identical 1080 x 1920 tiles at the origin, each with a nested Canvas
			// holding the map graphic.
			positioner.MapTiles = new Transform[3];
			for (int i = 0; i < 3; i++)
			{
				Transform tile = Make.Rect("MapTile" + i, mapParent, 0, 0, 1080, 1920).transform;
				Transform tileCanvas = Make.Rect("Canvas", tile, 0, 0, 1080, 1920).transform;
				Image graphic = Make.Image(tileCanvas, "map_graphic");
				graphic.rectTransform.sizeDelta = new Vector2(1080, 1920);
				positioner.MapTiles[i] = tile;
			}
			// MapDrag takes the first tile's rect as its tile size; this holds because all three
			// tiles are the same size.
			drag.refMapTileRect = (RectTransform)positioner.MapTiles[0];
			positioner.LevelButtonPrefab = LevelButtonPrefab();
			// The piggy bank button is an image under MapParent with PiggyBankLevelButton, and its
			// Sparkle is a child of it.
			positioner.PiggyBankButton = Make.Image(mapParent, "PiggyBankLevelButton").gameObject.AddComponent<PiggyBankLevelButton>();
			Make.Obj<ShadeSparkle>("Sparkle", positioner.PiggyBankButton.transform);
			drag.MoreComingSoon = Make.Text(mapParent, "MoreComingSoon", "More levels coming soon").gameObject;
			// The "more levels coming soon" text starts hidden.
			drag.MoreComingSoon.SetActive(false);
			Avatar(mapParent);
			MapFeatures.MapDecor(mapParent);

			MapUI(canvas);
			WebParts.Map(canvas);
		}

		static Transform Canvas(string name)
		{
			GameObject c = Make.Rect(name, null, 0, 0, 1080, 1920);
			c.AddComponent<UnityEngine.Canvas>();
			c.transform.localScale = Vector3.one * CanvasScale;
			return c.transform;
		}

		public static void AudioObject()
		{
			GameObject go = new GameObject("Audio");
			Audio audio = go.AddComponent<Audio>();
			audio.GameMusic = Make.Obj<AudioSource>("Music", go.transform);
			audio.GameMusic.clip = Resources.Load<AudioClip>("Music");
			// MuteSprites holds four sprites; each Sounds entry then adds one AudioSource.
			audio.MuteSprites = Make.Arts("MuteSprites", 4);
			foreach (string s in Sounds)
				Make.Obj<AudioSource>(s, go.transform).clip = Resources.Load<AudioClip>(s);
		}

		public static ReferanceHandler References()
		{
			ReferanceHandler r = Make.Obj<ReferanceHandler>("ReferanceHandler");
			// The arrays below are assigned after FillSprites, so they are the final values of
			// those fields.
			Make.FillSprites(r);
			r.Balls = Make.Arts("Balls", 8);
			r.Star = Make.Arts("Star", 2);
			r.BottonBarBoostSprits = Make.Arts("BottonBarBoostSprits", 4);
			r.InGameBoostSprits = Make.Arts("InGameBoostSprits", 4);
			// Six text colours, in the order white, yellow, green, red, blue, magenta.
			r.TextColor = new[] { Color.white, Color.yellow, Color.green, Color.red, Color.blue, Color.magenta };
			return r;
		}

		/// <summary>
		/// The built asset's LevelButton is returned. Unlike the hill event buttons, this one also
		/// has a coin 100 units up and a hidden finger.
		/// </summary>
		static LevelButton LevelButtonPrefab()
		{
			return StandIn.Engine.BuildAsset(() =>
			{
				GameObject go = Make.Rect("LevelButton", null, 0, 0, 120, 120);
				go.AddComponent<Image>().sprite = Make.Art("LevelButton");
				Button button = go.AddComponent<Button>();
				LevelButton lb = go.AddComponent<LevelButton>();
				button.onClick.AddPersistentListener(lb, "OnLevelClick");
				lb.ButtonImage = button;
				lb.LevelNumber = Make.Text(go.transform, "Text - Number");
				lb.Stars = new Image[3];
				// The three stars sit 60 units below the button at x = -40, 0 and 40; unused stars
				// are tinted gray.
				for (int i = 0; i < 3; i++) lb.Stars[i] = Make.Image(go.transform, "Star" + (i + 1), -40 + 40 * i, -60);
				lb.UnusedStar = Color.gray;
				lb.coin = Make.Image(go.transform, "Coin", 0, 100).transform;
				lb.ImageIndication = Make.Image(go.transform, "Indication");
				lb.PressButtonFinger = Make.Image(go.transform, "Finger").gameObject;
				lb.PressButtonFinger.SetActive(false);
				return go;
			}).GetComponent<LevelButton>();
		}

		static void Avatar(Transform mapParent)
		{
			GameObject go = Make.Rect("LevelAvatar", mapParent);
			LevelAvatar avatar = go.AddComponent<LevelAvatar>();
			// The avatar image is nested under an "UpDown" child that LevelAvatar keeps as
			// UpDownParent, while the Nova particle system is a sibling.
			avatar.UpDownParent = Make.Rect("UpDown", go.transform).transform;
			Make.Image(avatar.UpDownParent, "Avatar");
			Make.Obj<ParticleSystem>("Nova", go.transform);
		}

		static void MapUI(Transform canvas)
		{
			Transform ui = Make.Rect("MapUI", canvas, 0, 0, 1080, 1920).transform;
			MapUIPositioner pos = ui.gameObject.AddComponent<MapUIPositioner>();
			// The four anchors sit at (plus or minus 440, plus or minus 900), near the corners of
			// the 1080 x 1920 canvas.
			pos.TopLeftAnchor = (RectTransform)Make.Rect("TopLeftAnchor", ui, -440, 900).transform;
			pos.TopRightAnchor = (RectTransform)Make.Rect("TopRightAnchor", ui, 440, 900).transform;
			pos.BottomLeftAnchor = (RectTransform)Make.Rect("BottomLeftAnchor", ui, -440, -900).transform;
			pos.BottomRightAnchor = (RectTransform)Make.Rect("BottomRightAnchor", ui, 440, -900).transform;
			Common common = Object.FindObjectOfType<Common>();

			// The hearts and coin groups are made at the origin and are placed only through the
			// side stacks below.
			GameObject hearts = Make.Rect("HeartsBar", ui, 0, 0, 200, 100);
			LivesUI lives = hearts.AddComponent<LivesUI>();
			lives.LivesCountText = Make.Text(hearts.transform, "Text - Lives");
			lives.LivesTimeText = Make.Text(hearts.transform, "Text - LivesTime");
			Make.Button(hearts.transform, "Button - FillLives").onClick.AddListener(lives.OnClickFillLives);
			pos.HeartsBar = hearts;

			GameObject coins = Make.Rect("Coins", ui, 0, 0, 200, 100);
			common.CurrencyText = Make.Text(coins.transform, "Text - Coins");
			Make.Button(coins.transform, "Button - Shop").onClick.AddListener(common.OnClickOpenShop);

			Button menu = Make.Button(ui, "Button - Menu", null, 0, 0);
			menu.onClick.AddListener(common.MapMenuOnClick);
			Button privacy = Make.Button(ui, "Button - Privacy", null, 0, 0);
			privacy.onClick.AddListener(common.PrivacyPolicyOnClick);

			Button daily = Make.Button(ui, "DailyPrizeButton");
			daily.onClick.AddListener(common.OnClickDailyBonusButton);
			pos.DailyPrizeButton = daily.gameObject;
			Button offer = Make.Button(ui, "SpecialOffer");
			// The lambda captures offer, so the starter pack handler gets that button's own
			// GameObject.
			offer.onClick.AddListener(() => common.OnClickStarterPackButton(offer.gameObject));
			pos.SpecialOffer = offer.gameObject;
			Button rate = Make.Button(ui, "MapRateUsButton");
			// RateUsPanel.instance is read when the button is clicked, not while the scene is
			// built.
			rate.onClick.AddListener(() => RateUsPanel.instance.RateUsOnClick());
			pos.MapRateUsButton = rate.gameObject;

			Button pig = Make.Button(ui, "PiggyBankMapButton");
			PiggyBankMapButton pigButton = pig.gameObject.AddComponent<PiggyBankMapButton>();
			pig.onClick.AddListener(pigButton.OnClick);

			// Each corner stack lists its rects in order; MapFeatures.MapButtons then appends to
			// the top right and bottom left stacks.
			pos.TopLeftSideRects = new[] { Rt(hearts), Rt(coins) };
			pos.TopRightSideRects = new[] { Rt(menu.gameObject), Rt(daily.gameObject) };
			pos.BottomLeftSideRects = new[] { Rt(offer.gameObject), Rt(pig.gameObject) };
			pos.BottomRightSideRects = new[] { Rt(rate.gameObject), Rt(privacy.gameObject) };
			MapFeatures.MapButtons(ui, pos, common);

			// The cross promotion ad is a child of the canvas itself, outside MapUI and its
			// stacks.
			GameObject cpAd = Make.Rect("CrossPromotionAd", canvas);
			CrossPromotionAd ad = cpAd.AddComponent<CrossPromotionAd>();
			ad.img = Make.Image(cpAd.transform, "Icon");
			ad.back = Make.Image(cpAd.transform, "Back");
			ad.exitButton = Make.Image(cpAd.transform, "Button - Exit");
		}

		/// <summary>
		/// Casts a transform to RectTransform; every object passed in is made with Make.Rect or as
		/// a button.
		/// </summary>
		static RectTransform Rt(GameObject go) { return (RectTransform)go.transform; }
	}
}
