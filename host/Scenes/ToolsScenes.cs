// The editor tools' scenes. "BloackBlastLevelBuilder" (the one GameHandler.BackToEditor loads): the Block
// Blast / Match Three level builder (BlockBlast.Builder: a 9 x 9 board of cells, item buttons, four objective
// dropdowns with counts, rectangle selection, and the "go to level" panel that plays a level from the web).
// "BubbleShooterLevelBuilder": the Bubble Shooter builder (BubbleShooter.LevelBuilder*: a 10 x 50 grid, item
// buttons, rules and objectives, file and web save/load, the random level generator).
// "Tools": the batch tools (LevelsMapCreator with its "Canvas", DELETE, LevelSort, Bitwise) and the game's config.
// The game scenes get their bots (BlockBlast2Bot, MatchThree2Bot, Bubble Shooter's BotHandler) when they open.
using System;
using System.Collections.Generic;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
	public static class ToolsScenes
	{
		public static void Register()
		{
			Engine.SceneBuilders["BloackBlastLevelBuilder"] = BlockBlastBuilder;
			Engine.SceneBuilders["BubbleShooterLevelBuilder"] = BubbleShooterBuilder;
			Engine.SceneBuilders["Tools"] = Tools;
			Engine.SceneOpened += AddBots;
		}

		// ---- bots ----

		static BlockBlastTwo.GameHandler lastBlockBlast;
		static MatchThreeTwo.GameHandler lastMatchThree;

		/// <summary>The game scenes hold their bot, its component unticked (no thread runs): `set ... enabled true`
		/// and `call ... StartBot true` before the level starts. When a bot reloads the scene for its next level,
		/// the new scene's bot is ticked and started the same way, as the editor did; "GameBbl" holds BotHandler.</summary>
		static void AddBots(string scene)
		{
			if (scene != "BlockBlast2Game") lastBlockBlast = null;
			if (scene != "MatchThree2Game") lastMatchThree = null;
			if (scene == "BlockBlast2Game")
			{
				BlockBlastTwo.GameHandler last = lastBlockBlast;
				lastBlockBlast = BlockBlastTwo.GameHandler.instance;
				BlockBlastTwo.BlockBlast2Bot bot = Unticked<BlockBlastTwo.BlockBlast2Bot>("BlockBlast2Bot");
				if ((object)last != null && last != lastBlockBlast && last.BotActive) Start(bot, () => bot.StartBot(last.OnlyLogic));
			}
			else if (scene == "MatchThree2Game")
			{
				MatchThreeTwo.GameHandler last = lastMatchThree;
				lastMatchThree = MatchThreeTwo.GameHandler.instance;
				MatchThreeTwo.MatchThree2Bot bot = Unticked<MatchThreeTwo.MatchThree2Bot>("MatchThree2Bot");
				if ((object)last != null && last != lastMatchThree && last.BotActive) Start(bot, () => bot.StartBot(last.OnlyLogic));
			}
			else if (scene == "GameBbl")
			{
				BubbleShooter.BotHandler bot = Make.Obj<BubbleShooter.BotHandler>("BotHandler");
				bot.BackToEditorButton = Make.Obj("BackToEditorButton", bot.transform);
				bot.BackToEditorButton.AddComponent<Button>().onClick.AddListener(bot.BackToEditorOnClick);
				bot.BackToEditorButton.SetActive(false);
				bot.BotGames = Make.Obj<Text>("Text - BotGames", bot.transform);
				bot.BotGames.gameObject.SetActive(false);
			}
		}

		// StartBot, then the tick (its thread) only when it found a level: after the last one it logs "no more levels"
		static void Start(MonoBehaviour bot, Action startBot)
		{
			startBot();
			if (bot.GetType().GetField("times", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(bot) != null) bot.enabled = true;
		}

		static T Unticked<T>(string name) where T : MonoBehaviour
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			T bot = go.AddComponent<T>();
			bot.enabled = false;
			go.SetActive(true);
			return bot;
		}

		static Transform Canvas()
		{
			GameObject canvas = Make.Rect("Canvas", null, 0f, 0f, 1080f, 1920f);
			canvas.AddComponent<Canvas>();
			canvas.transform.localScale = Vector3.one * MapScene.CanvasScale;
			return canvas.transform;
		}

		static void Size(Component c, float w, float h) { ((RectTransform)c.transform).sizeDelta = new Vector2(w, h); }

		static InputField Field(Transform parent, string name, string text, float x, float y)
		{
			InputField f = Make.Image(parent, name, x, y).gameObject.AddComponent<InputField>();
			f.text = text;
			return f;
		}

		/// <summary>A text shown through its parent (the code turns the parent on), hidden at first.</summary>
		static Text Message(Transform parent, string name, float x, float y)
		{
			GameObject p = Make.Rect(name + "Parent", parent, x, y, 800f, 80f);
			Text t = Make.Text(p.transform, "Text - " + name);
			p.SetActive(false);
			return t;
		}

		static Image[] Lines(Transform canvas)
		{
			Image[] lines = new Image[4];
			for (int i = 0; i < 4; i++)
			{
				lines[i] = Make.Image(canvas, "SelectionLine" + i);
				lines[i].gameObject.SetActive(false);
			}
			return lines;
		}

		static Dropdown Objective(Transform parent, int n, float x, float y, IEnumerable<int> ids)
		{
			Dropdown d = Make.Image(parent, "Objective" + n, x, y).gameObject.AddComponent<Dropdown>();
			List<Dropdown.OptionData> options = new List<Dropdown.OptionData> { new Dropdown.OptionData { text = "0" } };
			if (ids != null)
				foreach (int id in ids) options.Add(new Dropdown.OptionData { text = id.ToString(), image = Make.Art("Item " + id) });
			d.AddOptions(options);
			return d;
		}

		// ---- Block Blast / Match Three builder ----

		// item buttons: id, layer (0 main, 1 front, 2 back), objective
		static readonly int[] BbMain = { 1, 10001, 10002, 10003, 10004, 10005, 2, 3, 4, 5, 7, 8, 9, 12, 13, 100 };
		static readonly int[] BbFront = { 10, 11 };
		static readonly int[] BbBack = { 1081 };
		static readonly int[] BbObjectives = { 10001, 10002, 10003, 10004, 10005, 7, 8, 9, 10, 11, 12, 13 };

		/// <summary>Cell (x, y) is at world ((x - 4) / 2, y / 2): the board spans -2..2 by 0..4.</summary>
		public static void BlockBlastBuilder()
		{
			Managers.Ensure();
			SceneRegistry.MainCamera();
			MapScene.References();
			Transform canvas = Canvas();

			BlockBlast.Builder.LevelBuilderHandler handler = Make.Obj<BlockBlast.Builder.LevelBuilderHandler>("LevelBuilderHandler");
			Make.Obj<BlockBlast.Builder.LevelBuilderObjectives>("LevelBuilderObjectives");
			BlockBlast.Builder.LevelBuilderInput input = Make.Obj<BlockBlast.Builder.LevelBuilderInput>("LevelBuilderInput");
			input.canvas = (RectTransform)canvas;
			input.lines = Lines(canvas);

			Transform board = Make.Rect("Board", canvas, 0f, 0f, 900f, 900f).transform;
			for (int y = 0; y < 9; y++)
				for (int x = 0; x < 9; x++)
				{
					GameObject go = Make.Rect("Cell " + x + "," + y, board, (x - 4) * 96f, y * 96f, 90f, 90f);
					BlockBlast.Builder.LevelBuilderCell cell = go.AddComponent<BlockBlast.Builder.LevelBuilderCell>();
					cell.back = Make.Image(go.transform, "back");
					cell.main = Make.Image(go.transform, "main");
					cell.front = Make.Image(go.transform, "front");
					cell.SelectedIndicator = Make.Image(go.transform, "Selected").gameObject;
					cell.SelectedIndicator.SetActive(false);
					cell.SetIndexes(x, y);
					go.AddComponent<Button>().onClick.AddPersistentListener(cell, "OnClick");
					handler.AllCells.Add(cell);
				}

			Transform items = Make.Rect("Items", canvas, 0f, -150f, 1000f, 300f).transform;
			int n = 0;
			foreach (int[] layer in new[] { BbMain, BbFront, BbBack })
				foreach (int id in layer)
				{
					Image img = Make.Image(items, "Item " + id, -450f + 100f * (n % 10), -100f * (n / 10));
					Size(img, 90f, 90f);
					img.gameObject.AddComponent<Button>();
					BlockBlast.Builder.LevelBuilderItemButton b = img.gameObject.AddComponent<BlockBlast.Builder.LevelBuilderItemButton>();
					b.id = id;
					b.front = layer == BbFront;
					b.isBack = layer == BbBack;
					b.isObjective = Array.IndexOf(BbObjectives, id) >= 0;
					n++;
				}

			handler.objectivesDropDowns = new Dropdown[4];
			handler.objectivesCount = new InputField[4];
			for (int i = 0; i < 4; i++)
			{
				handler.objectivesDropDowns[i] = Objective(canvas, i + 1, -390f + 260f * i, -500f, BbObjectives);
				handler.objectivesCount[i] = Field(canvas, "Count" + (i + 1), "0", -390f + 260f * i, -580f);
			}

			WebParts.GoToLevel(canvas).transform.localPosition = new Vector3(0f, -1000f, 0f);
		}

		// ---- Bubble Shooter builder ----

		static readonly int[] BsMain = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 51, 12, 13, 15, 19, 22, 25, 26, 27, 28, 29, 37, 43, 45, 47, 231 };
		static readonly int[] BsFront = { 14, 17, 18, 20, 21, 30, 35, 38, 44, 46, 49, 50 };
		static readonly int[] BsBack = { 40, 41, 42, 60, 61, 62 };
		static readonly int[] BsObjectives = { 2, 3, 4, 5, 6, 7, 12, 13, 19, 46, 49, 50 };

		/// <summary>Grid cell (x, y) is at world x = -2.55 + 0.51 x (+0.26 on even rows), y = 4.69 - 0.43 y; rows 1..16 show, the scrollbar moves the rest up.</summary>
		public static void BubbleShooterBuilder()
		{
			Managers.Ensure();
			SceneRegistry.MainCamera();
			MapScene.References();
			Transform canvas = Canvas();
			SaveAndReadFromFile.instance.MessegeDisplayText = Message(canvas, "Messege", 0f, -520f);

			BubbleShooter.LevelBuilderHandler h = Make.Obj<BubbleShooter.LevelBuilderHandler>("LevelBuilderHandler");
			BubbleShooter.RandomLevelGenerator gen = Make.Obj<BubbleShooter.RandomLevelGenerator>("RandomLevelGenerator");
			BubbleShooter.LevelBuilderMouseInput input = Make.Obj<BubbleShooter.LevelBuilderMouseInput>("LevelBuilderMouseInput");
			input.canvas = (RectTransform)canvas;
			input.lines = Lines(canvas);

			BubbleShooter.LevelBuilderGrid grid = Make.Obj<BubbleShooter.LevelBuilderGrid>("LevelBuilderGrid");
			grid.BallsParent = (RectTransform)Make.Rect("BallsParent", canvas, -495f, 900f, 990f, 990f).transform;
			grid.BoardParentTopPos = grid.BallsParent.localPosition;
			grid.BoardParentBottomPos = grid.BallsParent.localPosition + new Vector3(0f, 2861f, 0f);
			grid.scrollbar = Make.Image(canvas, "Scrollbar", 520f, 400f).gameObject.AddComponent<Scrollbar>();
			grid.prefab = Engine.BuildAsset(() =>
			{
				GameObject go = Make.Rect("Cell", null);
				BubbleShooter.LevelBuilderGridCell cell = go.AddComponent<BubbleShooter.LevelBuilderGridCell>();
				cell.back = Make.Image(go.transform, "back");
				cell.main = Make.Image(go.transform, "main");
				cell.front = Make.Image(go.transform, "front");
				cell.SelectedIndicator = Make.Image(go.transform, "Selected").gameObject;
				cell.SelectedIndicator.SetActive(false);
				go.AddComponent<Button>();
				return go;
			});

			Transform items = Make.Rect("Items", canvas, 0f, -150f, 1000f, 300f).transform;
			int n = 0;
			foreach (int[] layer in new[] { BsMain, BsFront, BsBack })
				foreach (int id in layer)
				{
					Image img = Make.Image(items, "Item " + id, -495f + 90f * (n % 12), -90f * (n / 12));
					Size(img, 80f, 80f);
					img.gameObject.AddComponent<Button>();
					BubbleShooter.LevelBuilderItemButton b = img.gameObject.AddComponent<BubbleShooter.LevelBuilderItemButton>();
					b.id = id;
					b.front = layer == BsFront;
					b.isBack = layer == BsBack;
					b.isObjective = Array.IndexOf(BsObjectives, id) >= 0;
					if (id == 6 || id == 7) b.forceMinColors = id - 1;
					n++;
				}

			h.objectivesDropDowns = new Dropdown[4];
			h.objectivesCount = new InputField[4];
			for (int i = 0; i < 4; i++)
			{
				h.objectivesDropDowns[i] = Objective(canvas, i + 1, -390f + 260f * i, -580f, null);
				h.objectivesCount[i] = Field(canvas, "Count" + (i + 1), "0", -390f + 260f * i, -650f);
			}
			h.ColorsInputField = Field(canvas, "ColorsInputField", "4", -390f, -730f);
			h.MovesInputField = Field(canvas, "MovesInputField", "30", -130f, -730f);
			h.ScoreInputField = Field(canvas, "ScoreInputField", "1000", 130f, -730f);
			h.LevelInputField = Field(canvas, "LevelInputField", "1", 390f, -730f);
			h.UserInputField = Field(canvas, "UserInputField", "", 390f, -800f);
			h.WebLevelInputField = Field(canvas, "WebLevelInputField", "", 130f, -800f);
			h.SaveBlocker = Make.Rect("SaveBlocker", canvas, 0f, 0f, 1080f, 1920f);
			h.SaveBlocker.SetActive(false);
			h.ErrorText = Message(canvas, "Error", 0f, -450f);
			h.BlockMessageText = Message(canvas, "BlockMessage", 0f, -380f);

			var buttons = new (string, UnityEngine.Events.UnityAction)[]
			{
				("Button - Save", () => h.SaveLevel()), ("Button - Load", h.LoadLevel), ("Button - LoadNext", h.LoadLevelNext),
				("Button - SaveAndLoadNext", h.SaveAndLoadNext), ("Button - GetLevelWeb", h.GetLevelWeb), ("Button - SaveLevelWeb", h.SaveLevelWeb),
				("Button - Random", gen.CreateRandomLevel), ("Button - RandomNext", gen.LoadNext), ("Button - RandomSaveAndNext", gen.SaveAndNext),
			};
			for (int i = 0; i < buttons.Length; i++)
				Make.Button(canvas, buttons[i].Item1, buttons[i].Item1.Substring(9), -400f + 200f * (i % 5), -870f - 70f * (i / 5)).onClick.AddListener(buttons[i].Item2);

			// the grid makes its cells when it wakes: name each after its place and let a click select it
			Engine.EndLoad();
			Engine.BeginLoad();
			foreach (BubbleShooter.LevelBuilderGridCell cell in grid.AllCells)
			{
				if (cell == null) continue;
				cell.name = "Cell " + cell.IndexX + "," + cell.IndexY;
				cell.GetComponent<Button>().onClick.AddListener(() => BubbleShooter.LevelBuilderMouseInput.instance.SelectCell(cell));
			}
		}

		// ---- batch tools and configs ----

		public static void Tools()
		{
			Managers.Ensure();
			SceneRegistry.MainCamera();
			Canvas();
			LevelsMapCreator map = Make.Obj<LevelsMapCreator>("LevelsMapCreator");
			map.MapID = 1;
			map.buttonSprite = Make.Art("LevelButton");
			Make.Obj<DELETE>("DELETE");
			Make.Obj<LevelSort>("LevelSort");
			Make.Obj<Bitwise>("Bitwise");
			GameObject config = Make.Obj("GameConfig");
			switch (ProjectSelector.instance.CurrentGameType)
			{
				case ProjectSelector.GameType.BlockBlast2: config.AddComponent<BlockBlastTwoGameConfig>(); break;
				case ProjectSelector.GameType.MatchThree2: config.AddComponent<MathThreeTwoGameConfig>(); break;
				default: config.AddComponent<BubbleShooterGameConfig>(); break;
			}
		}
	}
}
