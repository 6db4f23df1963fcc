// The prefabs the code loads by path for its UI (UICreator): "UI/CanvasUI", the canvas of shared panels
// (PanelsCanvasSetup adds the 22 panel scripts to its children by name, MangeStartChildren starts them),
// and the in-game bars "Bars/Top/topBar" and "Bars/Bottom/bottomBar" (the games' GameHandlers add
// TopPanel and BottomPanel). Each holds the named children those scripts look up, with placeholder art.
// Units are a 540 x 960 reference canvas, scaled so the canvas fills the camera's 10 world units.
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
	public static class CanvasUIPrefab
	{
		const float Width = 540f, Height = 960f;
		const float PanelW = 480f, PanelH = 640f;
		const float ExitX = 205f, ExitY = 285f;

		public static void Register()
		{
			Engine.PrefabBuilders["UI/CanvasUI"] = CanvasUI;
			Engine.PrefabBuilders["Bars/Top/topBar"] = TopBar;
			Engine.PrefabBuilders["Bars/Bottom/bottomBar"] = BottomBar;
		}

		// ---- helpers ----
		static void Size(Component c, float w, float h) { ((RectTransform)c.transform).sizeDelta = new Vector2(w, h); }

		static GameObject Group(Transform parent, string name, float x = 0f, float y = 0f, float w = 100f, float h = 100f)
		{
			return Make.Rect(name, parent, x, y, w, h);
		}

		static Image Img(Transform parent, string name, float x, float y, float w = 60f, float h = 60f)
		{
			Image i = Make.Image(parent, name, x, y);
			Size(i, w, h);
			return i;
		}

		static Text Txt(Transform parent, string name, string text, float x, float y, float w = 300f, float h = 40f)
		{
			Text t = Make.Text(parent, name, text, x, y);
			Size(t, w, h);
			return t;
		}

		static Button Btn(Transform parent, string name, string label, float x, float y, float w = 160f, float h = 60f)
		{
			Button b = Make.Button(parent, name, label, x, y);
			Size(b, w, h);
			return b;
		}

		static TextMesh Mesh(Transform parent, string name, string text, float x, float y)
		{
			GameObject go = Make.Obj(name, parent, x, y);
			go.AddComponent<MeshRenderer>();
			TextMesh t = go.AddComponent<TextMesh>();
			t.text = text;
			return t;
		}

		static Transform Panel(Transform root, string name, bool active, string title = null, float w = PanelW, float h = PanelH)
		{
			Image bg = Img(root, name, 0f, 0f, w, h);
			if (title != null) Txt(bg.transform, "Text - Title", title, 0f, h * 0.5f - 50f);
			bg.gameObject.SetActive(active);
			return bg.transform;
		}

		static void Exit(Transform panel) { Btn(panel, "Button - Exit", "X", ExitX, ExitY, 50f, 50f); }

		// ---- UI/CanvasUI ----
		static GameObject CanvasUI()
		{
			GameObject go = Make.Rect("CanvasUI", null, 0f, 0f, Width, Height);
			go.transform.localScale = Vector3.one * (10f / Height);
			go.AddComponent<Canvas>();
			go.AddComponent<PanelsCanvasSetup>();
			go.AddComponent<MangeStartChildren>();
			Transform r = go.transform;

			StartGame(r);
			StartObjectives(r);
			BeforeBoosts(r);
			Pause(r);
			Currency(r);
			BuyBoost(r);
			NoMoves(r);
			GameOver(r);
			IAP(r);
			LoseHeart(r);
			FillHearts(r);
			ExitGame(r);
			Panel(r, "WheelPanel", false, "Wheel");
			Panel(r, "SpecialOfferPanel", false, "Special Offer");
			ContactUs(r);
			DailyReward(r);
			Prize(r);
			RateUs(r);
			MapMenu(r);
			BottomOffer(r);
			Panel(r, "EventStarLeaguePanel", false, "Star League");
			ChestCollect(r);
			PiggyBank(r);
			MapFeatures.CountEventPanel(r);
			return go;
		}

		// Active in the prefab: its ManageStart hides it.
		static void StartGame(Transform r)
		{
			Transform p = Panel(r, "StartGamePanel", true);
			Txt(p, "Text - Level", "Level 1", 0f, 250f);
			Img(p, "hard1", -150f, 250f, 80f, 40f);
			Img(p, "hard2", 150f, 250f, 80f, 40f);
			Img(p, "Star1", -100f, 170f);
			Img(p, "Star2", 0f, 190f);
			Img(p, "Star3", 100f, 170f);
			Txt(p, "Text - Best", "Top Score : 0", 0f, 100f);
			Transform boosts = Group(p, "BoostPanel", 0f, -10f, 420f, 120f).transform;
			string[] slots = { "BoostParentA", "BoostParentB", "BoostParentC" };
			for (int i = 0; i < 3; i++)
			{
				Transform slot = Group(boosts, slots[i], -130f + 130f * i, 0f, 110f, 110f).transform;
				Transform b = Btn(slot, "Button - Boost", null, 0f, 0f, 100f, 100f).transform;
				Img(b, "Image - Boost", 0f, 0f, 80f, 80f);
				Txt(b, "Text - Count", "0", 35f, -35f, 40f, 30f);
				Img(b, "Image - V", 35f, 35f, 30f, 30f).gameObject.SetActive(false);
			}
			Transform noBoosts = Group(p, "NoBoostPanel", 0f, -10f, 420f, 120f).transform;
			Txt(noBoosts, "Text - NoBoost", "Good luck!", 0f, 0f);
			noBoosts.gameObject.SetActive(false);
			Btn(p, "Button - Play", "Play", 0f, -200f, 200f, 80f);
			Exit(p);
		}

		// Shown by the games at a level's start; slides in from x = -1000 and hides itself.
		static void StartObjectives(Transform r)
		{
			Transform p = Panel(r, "UIStartObjectivesPanel", false, "Goals", 360f, 200f);
			Transform objs = Group(p, "Objectives - Panel", 0f, -20f, 280f, 80f).transform;
			for (int i = 1; i <= 4; i++)
			{
				Image o = Img(objs, "Objective" + i, -105f + 70f * (i - 1), 0f, 60f, 60f);
				Mesh(o.transform, "Text - ObjectiveCount" + i, "0", 20f, -20f);
			}
		}

		static void BeforeBoosts(Transform r)
		{
			Transform p = Panel(r, "BeforeBoostsMessageImp", false, null, 360f, 120f);
			Txt(p, "Text - Message", "Boosts!", 0f, 0f);
		}

		static void Pause(Transform r)
		{
			Transform p = Panel(r, "PauseGamePanel", false, "Paused");
			Btn(p, "Button - MuteMusic", "Music", -90f, 180f);
			Btn(p, "Button - MuteSound", "Sound", 90f, 180f);
			Button hint = Btn(p, "Button - DisableHint", null, 0f, 90f, 220f, 60f);
			Txt(hint.transform, "Text - disableHint", "disable hint", 0f, 0f, 200f, 40f);
			Btn(p, "Button - Restart", "Restart", 0f, 0f, 220f, 60f);
			Btn(p, "Button - Map", "Map", 0f, -90f, 220f, 60f);
			Txt(p, "Text - Lose Events Progress", "You will lose your events progress", 0f, -180f, 400f, 40f).gameObject.SetActive(false);
			Exit(p);
		}

		// The coins counter at the top, shown by the shop-like panels.
		static void Currency(Transform r)
		{
			Transform p = Img(r, "GameCurrency", 0f, 430f, 220f, 60f).transform;
			Transform buy = Btn(p, "Button-Buy", null, 0f, 0f, 220f, 60f).transform;
			Img(buy, "Image - Coin", -80f, 0f, 40f, 40f);
			Txt(buy, "Text - Currency", "0", 0f, 0f, 100f, 40f);
			Img(buy, "Image - Plus", 80f, 0f, 40f, 40f);
			p.gameObject.SetActive(false);
		}

		static void BuyBoost(Transform r)
		{
			Transform p = Panel(r, "BuyBoostPanel", false);
			Txt(p, "Text - Name", "Boost", 0f, 200f);
			Img(p, "Image - Boost", 0f, 60f, 120f, 120f);
			Txt(p, "Text - Amount", "x3", 0f, -30f);
			Transform buy = Btn(p, "Button - Buy", null, 0f, -150f, 200f, 70f).transform;
			Img(buy, "Image - Coin", -50f, 0f, 40f, 40f);
			Txt(buy, "Text - Price", "0", 30f, 0f, 100f, 40f);
			Exit(p);
		}

		static void NoMoves(Transform r)
		{
			Transform p = Panel(r, "NoMovesPanel", false, "Out of moves");
			Img(p, "hard1", -150f, 240f, 80f, 40f);
			Img(p, "hard2", 150f, 240f, 80f, 40f);
			Txt(p, "Text - Description", "Get 5 more moves?", 0f, 170f);
			Txt(p, "Text - MovesNumber", "+5", 0f, 110f, 120f, 50f);
			Transform bonus = Group(p, "BoosterBonusParent", 0f, 30f, 240f, 70f).transform;
			// Each bN holds its count Text itself, found with GetComponentInChildren<Text>() even while bN is off.
			for (int i = 1; i <= 3; i++)
			{
				Text b = Txt(bonus, "b" + i, "x0", -80f + 80f * (i - 1), 0f, 60f, 60f);
				Img(b.transform, "Image - b" + i, 0f, 10f, 50f, 50f);
			}
			// Four game pieces round the moves number; the games' ReferanceHandlers set their sprites.
			Transform balls = Group(p, "Balls", 0f, 110f, 200f, 120f).transform;
			string[] sides = { "top", "right", "left", "bottom" };
			float[] bx = { 0f, 80f, -80f, 0f }, by = { 45f, 0f, 0f, -45f };
			for (int i = 0; i < 4; i++)
				Img(Img(balls, sides[i], bx[i], by[i], 40f, 40f).transform, "front", 0f, 0f, 40f, 40f);
			Transform buy = Btn(p, "Button - Buy", null, -110f, -120f, 180f, 80f).transform;
			Img(buy, "Image - Coin", -50f, 0f, 40f, 40f);
			Txt(buy, "Text - Price", "0", 30f, 0f, 100f, 40f);
			Transform video = Group(p, "VideoParent", 110f, -120f, 180f, 80f).transform;
			Button v = Btn(video, "Button - Video", null, 0f, 0f, 90f, 80f);
			Txt(v.transform, "Text - Reward", "watch video", 0f, 0f, 160f, 60f);
			Transform noVideo = Group(p, "NoVideoParent", 110f, -120f, 180f, 80f).transform;
			Txt(noVideo, "Text - NoVideo", "no video now", 0f, 0f, 180f, 40f);
			Exit(p);
		}

		static void GameOver(Transform r)
		{
			Transform p = Panel(r, "GameOverPanel", false);
			Img(p, "hard1", -150f, 280f, 80f, 40f);
			Img(p, "hard2", 150f, 280f, 80f, 40f);
			Txt(p, "Text - Status", "Game Won", 0f, 230f);
			float[] sx = { -100f, 0f, 100f }, sy = { 150f, 170f, 150f };
			for (int i = 0; i < 3; i++)
			{
				Img(p, "Star" + (i + 1), sx[i], sy[i]);
				Img(p, "StarEffect" + (i + 1), sx[i], sy[i], 80f, 80f).gameObject.SetActive(false);
			}
			Txt(p, "Text - Score", "Score : 0", 0f, 70f);
			Transform coin = Group(p, "CoinWon", 0f, 70f, 300f, 50f).transform;
			Img(coin, "Image - Coin", -110f, 0f, 40f, 40f);
			Txt(coin, "Text - CoinWon", "you won +2", 20f, 0f, 200f, 40f);
			coin.gameObject.SetActive(false);
			Transform pig = Group(p, "PigParent", 0f, -20f, 300f, 80f).transform;
			Img(pig, "Image - Pig", -60f, 0f, 70f, 70f);
			Img(pig, "Image-pigCoin", -60f, 10f, 30f, 30f).gameObject.SetActive(false);
			Btn(pig, "PiggyBankButton", "Piggy bank", 60f, 0f, 140f, 60f);
			pig.gameObject.SetActive(false);
			Button next = Btn(p, "Button - NextReplay", null, 0f, -120f, 200f, 70f);
			Txt(next.transform, "Text - Play", "Next", 0f, 0f, 180f, 40f);
			Transform share = Group(p, "ShareParent", 0f, -220f, 200f, 70f).transform;
			Btn(share, "Button - Share", "Share", 0f, 0f, 160f, 60f);
			Exit(p);
		}

		static void IAP(Transform r)
		{
			Transform p = Panel(r, "IAPPanel", false, "Shop");
			for (int i = 1; i <= 3; i++)
			{
				Button b = Btn(p, "Button - Coins" + i, null, 0f, 210f - 80f * i, 300f, 70f);
				Txt(b.transform, "Text - Coins" + i, "", 0f, 0f, 260f, 40f);
			}
			Transform offer = Group(p, "SpecialOfferParent", 0f, -170f, 400f, 150f).transform;
			Img(offer, "Image - SpecialOffer", -130f, 0f, 100f, 100f);
			Txt(offer, "Text - SpecialOffer", "", 40f, 30f, 240f, 40f);
			Btn(offer, "Button - SpecialOffer", "Buy", 40f, -35f, 140f, 60f);
			Exit(p);
		}

		static void LoseHeart(Transform r)
		{
			Transform p = Panel(r, "LoseHeartPanel", false, "You will lose a life");
			Img(p, "Image - Heart", 0f, 80f, 120f, 120f);
			Button act = Btn(p, "Button - Act", null, 0f, -120f, 200f, 70f);
			Txt(act.transform, "Text - Button", "Yes", 0f, 0f, 180f, 40f);
			Exit(p);
		}

		static void FillHearts(Transform r)
		{
			Transform p = Panel(r, "FillHeartsPanel", false, "Refill lives");
			Img(p, "Image - Hearts", 0f, 80f, 120f, 120f);
			Transform buy = Btn(p, "Button - Buy", null, 0f, -120f, 200f, 70f).transform;
			Img(buy, "Image - Coin", -50f, 0f, 40f, 40f);
			Txt(buy, "Text - Price", "0", 30f, 0f, 100f, 40f);
			Exit(p);
		}

		static void ExitGame(Transform r)
		{
			Transform p = Panel(r, "ExitGamePanel", false, "Exit game?");
			Btn(p, "Button - ExitGame", "Exit", 0f, 100f, 220f, 70f);
			Btn(p, "Button - MoreGames", "More games", 0f, 0f, 220f, 70f);
			Btn(p, "Button - RateUs", "Rate us", 0f, -100f, 220f, 70f);
			Exit(p);
		}

		static void ContactUs(Transform r)
		{
			Transform p = Panel(r, "ContactUsPanel", false, "Contact us");
			Transform normal = Group(p, "NormalParent", 0f, 40f, 420f, 300f).transform;
			Txt(normal, "Text - Write", "Write us a message", 0f, 120f);
			Img(normal, "InputField-normal", 0f, 0f, 400f, 180f).gameObject.AddComponent<InputField>();
			Transform response = Group(p, "ResponseParent", 0f, 40f, 420f, 300f).transform;
			Txt(response, "Text - response msg", "", 0f, 100f, 400f, 100f);
			Img(response, "InputField-response", 0f, -50f, 400f, 120f).gameObject.AddComponent<InputField>();
			response.gameObject.SetActive(false);
			Btn(p, "Button - Send", "Send", 0f, -170f);
			Transform sent = Group(p, "DidSendMessage", 0f, -240f, 400f, 50f).transform;
			Txt(sent, "Text - messageError", "", 0f, 0f, 400f, 40f);
			sent.gameObject.SetActive(false);
			Exit(p);
		}

		static void DailyReward(Transform r)
		{
			Transform p = Panel(r, "DailyRewardPanel", false, "Daily reward");
			for (int i = 1; i <= 9; i++)
			{
				float x = -140f + 140f * ((i - 1) % 3), y = 140f - 150f * ((i - 1) / 3);
				Button card = Btn(p, "Card" + i, null, x, y, 120f, 130f);
				Img(card.transform, "giftHolder", 0f, 0f, 90f, 90f);
				Img(card.transform, "prizeImage", 0f, 0f, 90f, 90f).gameObject.SetActive(false);
			}
			Exit(p);
		}

		// Not a MenuPanel: SetPrizeData shows it and wires its one button.
		static void Prize(Transform r)
		{
			Transform p = Panel(r, "PrizePanel", false, null);
			Txt(p, "Text - Title", "You won", 0f, 230f);
			float[] x = { -150f, 0f, 150f, -75f, 75f };
			for (int i = 1; i <= 5; i++)
			{
				Img(p, "Image - boost" + i, x[i - 1], 60f, 100f, 100f);
				Txt(p, "Text - boost" + i, "", x[i - 1], -30f, 140f, 40f);
			}
			Btn(p, "Button - OK", "OK", 0f, -200f);
		}

		static void RateUs(Transform r)
		{
			Transform p = Panel(r, "RateUsPanel", false, "Rate us");
			Img(p, "Image - Stars", 0f, 100f, 300f, 80f);
			Btn(p, "Button - Rate", "Rate", 0f, -60f, 200f, 70f);
			Img(p, "Finger", 70f, -110f, 60f, 60f).gameObject.SetActive(false);
			Exit(p);
		}

		static void MapMenu(Transform r)
		{
			Transform p = Panel(r, "MapMenuPanel", false, "Menu");
			Btn(p, "Button - MuteMusic", "Music", -90f, 160f);
			Btn(p, "Button - MuteSound", "Sound", 90f, 160f);
			Btn(p, "Button - Share", "Share", 0f, 60f, 220f, 60f);
			Btn(p, "Button - leaderboard", "Leaderboard", 0f, -30f, 220f, 60f);
			Btn(p, "Button - achievements", "Achievements", 0f, -120f, 220f, 60f);
			Exit(p);
		}

		// Active in the prefab: its ManageStart hides it.
		static void BottomOffer(Transform r)
		{
			Transform p = Img(r, "BottomOfferPanel", 0f, -420f, 500f, 100f).transform;
			Img(p, "Image - Offer", -180f, 0f, 80f, 80f);
			Txt(p, "Text - Offer", "Get more coins", -20f, 0f, 220f, 40f);
			Btn(p, "Button - Offer", "Shop", 170f, 0f, 140f, 60f);
		}

		// Not a MenuPanel: SetPrizeData shows it; the chest drops into ChestParent.
		static void ChestCollect(Transform r)
		{
			Transform p = Panel(r, "ChestCollectPanel", false, "Tap the chest");
			Btn(p, "Button - Open", null, 0f, 0f, 240f, 240f);
			Group(p, "ChestParent", 0f, 0f, 200f, 200f);
		}

		// PiggyBankPanel is no script PanelsCanvasSetup adds: it sits on the prefab with its inspector
		// fields and buttons wired, and MangeStartChildren starts it with the rest.
		static void PiggyBank(Transform r)
		{
			Transform p = Panel(r, "PiggyBankPanel", false, "Piggy bank");
			PiggyBankPanel pb = p.gameObject.AddComponent<PiggyBankPanel>();
			Img(p, "Image - Pig", 0f, 120f, 150f, 150f);
			pb.CoinsText = Txt(p, "Text - Coins", "0 Coins", 0f, 20f);
			pb.descriptionText = new List<GameObject>
			{
				Txt(p, "Text - Collecting", "Win levels to fill the piggy bank", 0f, -40f, 400f, 40f).gameObject,
				Txt(p, "Text - CanCollect", "Break it now or keep filling it", 0f, -40f, 400f, 40f).gameObject,
				Txt(p, "Text - Full", "The piggy bank is full", 0f, -40f, 400f, 40f).gameObject,
			};
			Button buy = Btn(p, "Button - Buy", null, 0f, -160f, 200f, 70f);
			pb.ButtonText = new List<GameObject>
			{
				Txt(buy.transform, "Text - Ok", "OK", 0f, 0f, 180f, 40f).gameObject,
				Txt(buy.transform, "Text - Break", "Break", 0f, 0f, 180f, 40f).gameObject,
			};
			buy.onClick.AddPersistentListener(pb, "BuyOnClick");
			Btn(p, "Button - Exit", "X", ExitX, ExitY, 50f, 50f).onClick.AddPersistentListener(pb, "Hide");
		}

		// ---- Bars (parented by the games under the scene's "Canvas", at its top and bottom edge) ----
		const float BarW = Width, TopH = 130f, BottomH = 120f;

		// Pivot at the top edge: the bar hangs down from where it is placed.
		static GameObject TopBar()
		{
			GameObject go = Make.Rect("topBar", null, 0f, 0f, BarW, TopH);
			((RectTransform)go.transform).pivot = new Vector2(0.5f, 1f);
			go.AddComponent<Image>().sprite = Make.Art("topBar");
			Transform t = go.transform;
			Img(t, "C", 0f, -65f, BarW, TopH);
			Img(t, "Image - Moves", -210f, -55f, 90f, 90f);
			Txt(t, "Text - Moves", "0", -210f, -55f, 80f, 50f);
			Transform objs = Group(t, "Objectives", 60f, -50f, 260f, 70f).transform;
			for (int i = 1; i <= 4; i++)
			{
				Image o = Img(objs, "Objective" + i, -96f + 64f * (i - 1), 0f, 55f, 55f);
				Mesh(o.transform, "Text - ObjectiveCount", "0", 18f, -18f);
				Img(o.transform, "Image - V", 18f, -18f, 25f, 25f).gameObject.SetActive(false);
			}
			Img(t, "Image - Finger", 60f, -100f, 40f, 40f).gameObject.SetActive(false);
			// The score bar is full at 1.5 x the target; the stars mark 30 %, 70 % and 120 % of it.
			Img(t, "BarBack", 0f, -115f, 300f, 16f);
			Img(t, "BarFront", 0f, -115f, 300f, 16f);
			float[] stars = { 0.3f, 0.7f, 1.2f };
			for (int i = 0; i < 3; i++)
				Img(t, "Star" + (i + 1), -150f + 300f * stars[i] / 1.5f, -115f, 26f, 26f);
			return go;
		}

		// Pivot at the bottom edge: BottomPanel puts that edge on the banner's top.
		static GameObject BottomBar()
		{
			GameObject go = Make.Rect("bottomBar", null, 0f, 0f, BarW, BottomH);
			((RectTransform)go.transform).pivot = new Vector2(0.5f, 0f);
			go.AddComponent<Image>().sprite = Make.Art("bottomBar");
			Transform t = go.transform;
			Btn(t, "button - Menu", "Menu", -210f, 60f, 90f, 90f);
			string[] boosts = { "boostAparent", "boostBparent", "boostCparent" };
			for (int i = 0; i < 3; i++)
			{
				Transform b = Btn(t, boosts[i], null, -80f + 110f * i, 60f, 90f, 90f).transform;
				Img(b, "Image - V", 30f, 30f, 30f, 30f).gameObject.SetActive(false);
				Img(b, "Image - Plus", 30f, -30f, 30f, 30f);
				Txt(b, "Text - ObjectiveCount", "0", 30f, -30f, 40f, 30f);
			}
			Btn(t, "button - instructions", "?", 230f, 60f, 60f, 60f);
			return go;
		}
	}
}
