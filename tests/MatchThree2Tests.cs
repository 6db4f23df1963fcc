using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using M = MatchThreeTwo;
using Kind = MatchThreeTwo.PlayObjectBaseLogic.PlayObjectType;
using Color = MatchThreeTwo.PlayObjectBaseLogic.PlayObjectColor;

namespace Tests
{
	// Match Three Two: play a level from the map to its end. Levels: 1 basics, 2 shapes, 3 elements,
	// 4 a quick win, 5 one move. Tiles are 0.6 apart; (0, 0) is the bottom-left tile at (-2.41, -2.06).
	public class MatchThree2Tests
	{
		// ---- the jobs ----

		// A swap into three in a row clears them, scores, spends a move and counts the goal; a swap that matches nothing goes back.
		[Fact]
		public void SwapThatMatchesClearsScoresAndCountsAndAMissSwapsBack()
		{
			string log = Run(null, Play(1, "show BoardParent", Drag(4, 1, 4, 0), "wait 0.3", "show", "wait 3", "show BoardParent", "show Objectives",
				Drag(6, 3, 7, 3), "show BoardParent", "wait 1", "show BoardParent", "show Text - Moves"));
			Assert.Equal(3, Regex.Matches(Block(log, "show\n"), "ScoreText\\(Clone\\) \\(-?[\\d.]+, -2.06\\) text=\"\\+10\"").Count);
			Assert.True(int.Parse(Regex.Match(Block(log, "show Objectives"), "ObjectiveCount \\([^)]*\\) text=\"(\\d+)\"").Groups[1].Value) <= 9);
			var after = Board(Nth(log, "show BoardParent", 2));
			Assert.NotEqual(after, Board(Nth(log, "show BoardParent", 3)));
			Assert.Equal(after, Board(Nth(log, "show BoardParent", 4)));
			Assert.Contains("text=\"19\"", Block(log, "show Text - Moves"));
		}

		// Four in a line makes a missile, an L a bomb, five a colour destroyer, five and three a colour switch; a missile swapped with a bomb blasts.
		[Fact]
		public void ShapesMakeBoostsAndTwoBoostsSwappedTogetherCombine()
		{
			string log = Run("\"mlc\":1", Play(2, "show BoardParent", Drag(3, 7, 4, 7), "wait 3", "show BoardParent", Drag(1, 2, 0, 2), "wait 3", "show BoardParent",
				Drag(3, 2, 2, 2), "wait 3", "show BoardParent", Drag(5, 2, 6, 2), "wait 3", "show BoardParent", Drag(4, 0, 5, 0), "wait 0.5", "show BoostCombineEffect",
				"wait 5", "show BoardParent"));
			Assert.Equal("Missle Bomb", Piece(Nth(log, "show BoardParent", 1), 4, 0) + " " + Piece(Nth(log, "show BoardParent", 1), 5, 0));
			Assert.Equal("Bomb", Piece(Nth(log, "show BoardParent", 2), 4, 5));
			Assert.Equal("Missle", Piece(Nth(log, "show BoardParent", 3), 0, 0));
			Assert.Contains("Missle(Clone)/FrontSprite (-2.41, -2.06) sprite=HorizontalItemSymble", Nth(log, "show BoardParent", 3));
			Assert.Equal("ColorDestroy", Piece(Nth(log, "show BoardParent", 4), 2, 0));
			Assert.Equal("ColorSwitch", Piece(Nth(log, "show BoardParent", 5), 6, 0));
			string combine = Block(log, "show BoostCombineEffect");
			Assert.Contains("BoostCombineEffect/Missle(Clone)", combine);
			Assert.Contains("BoostCombineEffect/Bomb(Clone)", combine);
			string last = Nth(log, "show BoardParent", 6);
			Assert.DoesNotContain("Missle(Clone) (0, -2.06)", last);
			Assert.DoesNotContain("Bomb(Clone) (0.6, -2.06)", last);
		}

		// The first tap on a booster explains them; a booster with none left is bought with coins; Wand and Brush are used on a tile without a move.
		[Fact]
		public void BoostersAreBoughtWithCoinsAndUsedOnATile()
		{
			string log = Run("\"cur\":200,\"Brush\":1", Play(1, "click boostAparent", "wait 1", "show InstructionsPanel", "click InstructionsPanel/Button - Exit", "wait 1",
				"click boostAparent", "wait 1", "show BuyBoostPanel", "click BuyBoostPanel/Button - Buy", "wait 1", "prefs", "click boostAparent", "show boostAparent",
				Tap(4, 3), "wait 3", "click boostCparent", Tap(2, 6), "wait 4", "prefs", "show Text - Moves"));
			Assert.Contains("text=\"Magic Wand: breaks one piece\"", Block(log, "show InstructionsPanel"));
			string buy = Block(log, "show BuyBoostPanel");
			Assert.Contains("Text - Name (0, 2.08) text=\"Wand\"", buy);
			Assert.Contains("Text - Price (0.31, -1.56) text=\"75\"", buy);
			Assert.Contains("Wand = 3", Block(log, "prefs"));
			Assert.Contains("cur = 125", Block(log, "prefs"));
			Assert.Contains("boostAparent/Image - V", Block(log, "show boostAparent"));
			string end = Nth(log, "prefs", 2);
			Assert.Contains("Wand = 2", end);
			Assert.Contains("Brush = 0", end);
			Assert.Contains("text=\"20\"", Block(log, "show Text - Moves"));
		}

		// An element's tutorial opens the first time it is on the board instead of the goals panel; once seen (tutsen) the next kind's shows.
		[Fact]
		public void AnElementsTutorialShowsUntilItIsSeen()
		{
			string first = Run("\"mlc\":2", Play(3, "show TutorialInGamePanel", "show UIStartObjectivesPanel", "click TutorialInGamePanel/Button - Exit", "wait 1", "show TutorialInGamePanel"));
			Assert.Contains("TutorialInGamePanel/BOX/Image - Element (0, 1.25) image=BOX", Block(first, "show TutorialInGamePanel"));
			Assert.Contains("! no active object UIStartObjectivesPanel", first);
			Assert.Contains("! no active object TutorialInGamePanel", first);
			string seen = Run("\"mlc\":2,\"tutsenBOX\":1", Play(3, "show TutorialInGamePanel"));
			Assert.Contains("TutorialInGamePanel/FRONT_ICE/Text - Description (0, -0.42) text=\"New: front ice\"", seen);
			Assert.DoesNotContain("TutorialInGamePanel/BOX", seen);
		}

		// The last goal met, the moves left become missiles (tap to skip), the result is saved and the map opens the next level.
		[Fact]
		public void WinSpendsMovesLeftSavesStarsAndScoreAndGoesBackToTheMap()
		{
			string log = Run("\"mlc\":3", Play(4, "click TutorialInGamePanel/Button - Exit", "wait 1", Drag(4, 1, 4, 0), "wait 5", "click Button - TapToSkip", "wait 8",
				"show Text - Moves", "show GameOverPanel", "prefs", "wait 1", "click GameOverPanel/Button - NextReplay", "wait 2", "show Level 5"));
			Assert.Contains("text=\"0\"", Block(log, "show Text - Moves"));
			string over = Block(log, "show GameOverPanel");
			Assert.Contains("text=\"Game Won\"", over);
			string score = Regex.Match(over, "text=\"Score : (\\d+)\"").Groups[1].Value;
			string prefs = Block(log, "prefs");
			Assert.Contains("lsco4 = " + score, prefs);
			Assert.Contains("lsta4 = 3", prefs);
			Assert.Contains("mlc = 4", prefs);
			Assert.Contains("tutsenBOX = 1", prefs);
			Assert.Contains("[scene] Map", log.Substring(log.IndexOf("> click GameOverPanel")));
			Assert.Matches(@"Level 5 \([^)]*\) image=\S+ \[button\]\n", Block(log, "show Level 5"));

			// Level 2's end game sets colour switches off against each other: each fires once and the win is saved.
			string two = Run("\"mlc\":1", Play(2, "wait 1", Drag(5, 2, 5, 3), "wait 4", Drag(5, 3, 5, 4), "wait 95", "show GameOverPanel", "prefs"));
			Assert.Contains("text=\"Game Won\"", Block(two, "show GameOverPanel"));
			Assert.Contains("lsta2 = 3", Block(two, "prefs"));
		}

		// The last move spent without the goals: the out-of-moves panel; leaving it loses the level and the map opens.
		[Fact]
		public void OutOfMovesOffersMovesAndLeavingLoses()
		{
			string log = Run("\"mlc\":4", Play(5, "click TutorialInGamePanel/Button - Exit", "wait 1", Drag(1, 4, 0, 4), "wait 4", "show NoMovesPanel",
				"click NoMovesPanel/Button - Exit", "wait 2", "show GameOverPanel", "prefs", "click GameOverPanel/Button - Exit", "wait 1"));
			string panel = Block(log, "show NoMovesPanel");
			Assert.Contains("NoMovesPanel/Text - Title (0, 2.81) text=\"Out of moves\"", panel);
			Assert.Contains("Button - Video/Text - Reward", panel);
			Assert.Contains("Text - Status (0, 2.4) text=\"Game Lost\"", Block(log, "show GameOverPanel"));
			Assert.Contains("looslvl = 5", Block(log, "prefs"));
			Assert.Contains("looscou = 1", Block(log, "prefs"));
			Assert.Contains("[scene] Map", log.Substring(log.IndexOf("> click GameOverPanel")));
		}

		// Level 5 takes no new pieces (lego on top): after its one match no move is left, so moves won by a video bring a shuffle.
		[Fact]
		public void ABoardWithNoMoveLeftShuffles()
		{
			string log = Run("\"mlc\":4", Play(5, "click TutorialInGamePanel/Button - Exit", "wait 1", Drag(1, 4, 0, 4), "wait 4", "show BoardParent",
				"click Button - Video", "wait 1", "show Text - Shuffle", "show Text - Moves", "wait 3", "show BoardParent"));
			Assert.Contains("Canvas/Text - Shuffle (0, 0) text=\"Shuffle!\"", Block(log, "show Text - Shuffle"));
			Assert.Contains("text=\"5\"", Block(log, "show Text - Moves"));
			var before = Board(Nth(log, "show BoardParent", 1));
			var after = Board(Nth(log, "show BoardParent", 2));
			Assert.NotEqual(before, after);
			Assert.Equal(before.Values.OrderBy(v => v), after.Values.OrderBy(v => v));
		}

		// After five still seconds the hint nudges a piece that would match; with hints turned off in the pause menu (hntdis) nothing moves.
		[Fact]
		public void HintNudgesAPieceAfterAPauseUnlessHintsAreOff()
		{
			string on = Run(null, Play(1, Watch(2, 5)));
			Assert.Contains(on.Split("> show BoardParent").Skip(1), b => Board(b).Count == 80 && Regex.IsMatch(b, @"NormalCube\(Clone\) \(0, -1\.[5-9]\d?\)"));
			string off = Run(null, Play(1, new[] { "click button - Menu", "wait 1", "click Button - DisableHint", "click PauseGamePanel/Button - Exit", "wait 1", "prefs",
				Drag(4, 1, 4, 0) }.Concat(Watch(3, 9)).ToArray()));
			Assert.Contains("hntdis = 1", Block(off, "prefs"));
			Assert.All(off.Split("> show BoardParent").Skip(1), b => Assert.Equal(81, Board(b).Count));
		}

		// The menu button pauses (no swaps); Restart opens the level's start panel and Play starts it afresh.
		[Fact]
		public void PauseStopsSwapsAndRestartPlaysTheLevelAfresh()
		{
			string log = Run(null, Play(1, Drag(4, 1, 4, 0), "wait 3", "click button - Menu", "wait 1", "show PauseGamePanel", Drag(0, 0, 1, 0), "wait 1",
				"show Text - Moves", "click PauseGamePanel/Button - Restart", "wait 1", "show StartGamePanel", "click Button - Play", "wait 2", "show topBar(Clone)"));
			Assert.Contains("PauseGamePanel/Text - Title (0, 2.81) text=\"Paused\"", Block(log, "show PauseGamePanel"));
			Assert.Contains("text=\"19\"", Block(log, "show Text - Moves"));
			Assert.Contains("StartGamePanel/Text - Level (0, 2.6) text=\"Level 1\"", Block(log, "show StartGamePanel"));
			Assert.Equal(2, Regex.Matches(log, "\\[scene\\] MatchThree2Game").Count);
			string bar = Block(log, "show topBar(Clone)");
			Assert.Contains("Text - Moves (-2.19, 4.43) text=\"20\"", bar);
			Assert.Contains("Text - ObjectiveCount (0.48, 4.29) text=\"12\"", bar);
		}

		// ---- the rules the jobs rest on ----

		// Three in a line makes nothing; four a missile across the line; five a colour destroyer; an L of 3 + 3 a bomb; 5 + 3 a colour switch.
		[Fact]
		public void TheShapeOfAMatchDecidesTheBoost()
		{
			using (var game = new InProcess())
			{
				Assert.Equal("Three NON", game.Shape(1, (0, 0), (0, 1), (0, 2)));
				Assert.Equal("Four MISSLE_HORIZONTAL", game.Shape(2, (1, 0), (1, 1), (1, 2), (1, 3)));
				Assert.Equal("Four MISSLE_VERTICAL", game.Shape(1, (0, 5), (1, 5), (2, 5), (3, 5)));
				Assert.Equal("Five COLOR_DESTROY", game.Shape(2, (2, 0), (2, 1), (2, 2), (2, 3), (2, 4)));
				Assert.Equal("FiveNotLine BOMB", game.Shape(2, (4, 0), (4, 1), (4, 2), (5, 2), (6, 2)));
				Assert.Equal("Seven COLOR_SWITCH", game.Shape(2, (6, 4), (6, 5), (6, 6), (6, 7), (6, 8), (7, 6), (8, 6)));
				// a gap in the line: the cells beyond it are no part of the match
				Assert.Equal("Three NON", game.Shape(2, (8, 0), (8, 1), (8, 3), (8, 4), (8, 5)));
			}
		}

		// Two boosts swapped together: missile and bomb blast three rows and three columns, two missiles a row and a column,
		// two bombs a 5 x 5 square; a colour destroyer turns its colour into the other boost.
		[Fact]
		public void TwoBoostsCombineIntoOneBlast()
		{
			using (var game = new InProcess())
			{
				Assert.Equal(45, game.Combine(new M.MissleLogic { MainType = Kind.MISSLE_HORIZONTAL }, new M.BombLogic { MainType = Kind.BOMB }).members.Count);
				Assert.Equal(17, game.Combine(new M.MissleLogic { MainType = Kind.MISSLE_VERTICAL }, new M.MissleLogic { MainType = Kind.MISSLE_HORIZONTAL }).members.Count);
				Assert.Equal(25, game.Combine(new M.BombLogic { MainType = Kind.BOMB }, new M.BombLogic { MainType = Kind.BOMB }).members.Count);
				M.MatchResult destroy = game.Combine(new M.ColorDestroyLogic { MainType = Kind.COLOR_DESTROY }, new M.BombLogic { MainType = Kind.BOMB });
				Assert.Equal(M.MatchResult.EActionType.ChangeAndDestroy, destroy.actionType);
				Assert.Equal(Kind.BOMB, destroy.changeMain);
			}
		}

		// A colour goal counts only cubes of its colour, an element goal its element; a goal named twice is summed; counts stop at zero.
		[Fact]
		public void GoalsCountTheirColourOrElementAndStopAtZero()
		{
			using (var game = new InProcess())
			{
				M.LevelObjectives objectives = game.Objectives;
				objectives.CreateAnalizedObjectives(new List<M.ObjectiveData>
				{
					new M.ObjectiveData { type = 10003, count = 2 }, new M.ObjectiveData { type = 7, count = 1 }, new M.ObjectiveData { type = 10003, count = 1 },
				});
				Assert.Equal(2, objectives.AnalizedObjectives.Count);
				M.ObjectiveCalculater cubes = objectives.AnalizedObjectives[0], boxes = objectives.AnalizedObjectives[1];
				Assert.Equal(3, cubes.CurrentCount);
				objectives.OnPlayobjectDestroyed(Cube(Color.A), false);
				Assert.Equal(3, cubes.CurrentCount);
				for (int i = 0; i < 5; i++) objectives.OnPlayobjectDestroyed(Cube(Color.C), false);
				Assert.Equal(0, cubes.CurrentCount);
				Assert.False(objectives.DidWin());
				objectives.OnPlayobjectDestroyed(new M.BoxLogic { MainType = Kind.BOX }, false);
				Assert.True(boxes.IsCompleted());
				Assert.True(objectives.DidWin());
			}
		}

		// A Hammer clears the 3 x 3 round a tile: the pieces above fall three rows into the gap, new ones come in at the top.
		[Fact]
		public void PiecesFallIntoTheGapAndNewOnesComeInAtTheTop()
		{
			string log = Run("\"Hammer\":1,\"blockblastboostTUT\":1", Play(1, "show BoardParent", "click boostBparent", Tap(4, 3), "wait 4", "show BoardParent"));
			var before = Board(Nth(log, "show BoardParent", 1));
			var after = Board(Nth(log, "show BoardParent", 2));
			Assert.Equal(81, after.Count);
			for (int x = 0; x < 9; x++)
				for (int y = 0; y < 5; y++)
				{
					bool hit = x >= 3 && x <= 5;
					Assert.Equal(before[(x, hit && y >= 2 ? y + 3 : y)], after[(x, y)]);
				}
		}

		// Moves and target come from the level's rules; out of moves is a loss unless every goal is met, and a win on the last move still wins.
		[Fact]
		public void TheGoalsDecideWinAndRunningOutOfMovesLoses()
		{
			using (var game = new InProcess())
			{
				M.GameHandler.RepeatCount = 1;
				game.Handler.ReadLevelJson("{\"Mease\":\"0\",\"Hmode\":\"h\",\"rules\":{\"moves\":\"20\",\"score\":\"1000\",\"colors\":\"3\"},\"board\":{},\"objs\":{\"0\":{\"type\":\"10001\",\"count\":\"1\"}}}");
				M.GameHandler.RepeatCount = 0;
				Assert.Equal(15, game.Handler.MaxMoves);
				Assert.Equal(340, game.Handler.TargetScore);
				Assert.Equal(new[] { 102, 238, 408 }, game.Handler.GetStarsScore());
				game.Objectives.CreateAnalizedObjectives(new List<M.ObjectiveData> { new M.ObjectiveData { type = 10001, count = 1 } });
				var ends = new List<string>();
				game.Handler.OnGameOver += (win, done) => ends.Add(win + " " + done);
				game.Handler.MovesUsed = 15;
				game.Handler.OnMoveFinish();
				Assert.Equal(new[] { "False True" }, ends);
				game.Objectives.OnPlayobjectDestroyed(Cube(Color.A), false);
				game.Handler.OnMoveFinish();
				Assert.Equal(new[] { "False True", "True False", "True True" }, ends);
			}
		}

		// ---- helpers ----

		const float Step = 0.6019f, Left = -2.4074f, Bottom = -2.0569f;

		static string Run(string prefs, string[] commands)
		{
			string save = HostRun.NewSave();
			File.WriteAllText(Path.Combine(save, "playerprefs.json"), "{\"ints\":{\"strted\":1" + (prefs == null ? "" : "," + prefs) + "}}");
			return HostRun.Run("MatchThree2", save, commands);
		}

		static string[] Play(int level, params string[] then)
		{
			return new[] { "click Level " + level, "wait 1", "click Button - Play", "wait 2" }.Concat(then).ToArray();
		}

		static string Pos(int x, int y)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0:0.##} {1:0.##}", Left + Step * x, Bottom + Step * y);
		}

		static string Tap(int x, int y) { return "tap " + Pos(x, y); }

		/// <summary>Waits from, then shows the board every 0.2 s until to (seconds).</summary>
		static string[] Watch(float from, float to)
		{
			var c = new List<string> { string.Format(CultureInfo.InvariantCulture, "wait {0}", from) };
			for (float t = from; t < to; t += 0.2f) c.AddRange(new[] { "wait 0.2", "show BoardParent" });
			return c.ToArray();
		}

		static string Drag(int x1, int y1, int x2, int y2) { return "drag " + Pos(x1, y1) + " " + Pos(x2, y2); }

		/// <summary>The output of the n-th command (from 1) that starts with the given text.</summary>
		static string Nth(string log, string command, int n)
		{
			int at = -1;
			for (int i = 0; i < n; i++)
			{
				at = log.IndexOf("> " + command, at + 1);
				Assert.True(at >= 0, "no " + command + " #" + n);
			}
			int start = log.IndexOf('\n', at) + 1, end = log.IndexOf("\n> ", start);
			return end < 0 ? log.Substring(start) : log.Substring(start, end - start + 1);
		}

		static string Block(string log, string command) { return Nth(log, command, 1); }

		static (int, int) Cell(Match m)
		{
			float x = float.Parse(m.Groups["x"].Value, CultureInfo.InvariantCulture), y = float.Parse(m.Groups["y"].Value, CultureInfo.InvariantCulture);
			return ((int)Math.Round((x - Left) / Step), (int)Math.Round((y - Bottom) / Step));
		}

		/// <summary>The cubes resting on their tiles: colour sprite by tile.</summary>
		static Dictionary<(int, int), string> Board(string show)
		{
			var board = new Dictionary<(int, int), string>();
			foreach (Match m in Regex.Matches(show, @"NormalCube\(Clone\)/MainSprite \((?<x>-?[\d.]+), (?<y>-?[\d.]+)\) sprite=(?<s>\S+)"))
			{
				(int x, int y) c = Cell(m);
				float dx = float.Parse(m.Groups["x"].Value, CultureInfo.InvariantCulture) - (Left + Step * c.x);
				float dy = float.Parse(m.Groups["y"].Value, CultureInfo.InvariantCulture) - (Bottom + Step * c.y);
				if (Math.Abs(dx) < 0.02f && Math.Abs(dy) < 0.02f) board[c] = m.Groups["s"].Value;
			}
			return board;
		}

		/// <summary>The element (prefab name) on a tile.</summary>
		static string Piece(string show, int x, int y)
		{
			foreach (Match m in Regex.Matches(show, @"BoardParent/(?<n>\w+)\(Clone\) \((?<x>-?[\d.]+), (?<y>-?[\d.]+)\)"))
				if (m.Groups["n"].Value != "Tile" && Cell(m) == (x, y)) return m.Groups["n"].Value;
			return null;
		}

		static M.NormalCubeLogic Cube(Color color)
		{
			return new M.NormalCubeLogic { MainType = Kind.NORMAL_CUBE, SubType = color };
		}

		/// <summary>The level's logic in this process, without its pictures (GameHandler.OnlyLogic, as the bot
		/// plays): a handler, objectives and a board. Everything made is destroyed at the end.</summary>
		sealed class InProcess : IDisposable
		{
			readonly List<GameObject> made = new List<GameObject>();
			public readonly M.GameHandler Handler;
			public readonly M.LevelObjectives Objectives;
			readonly M.Board board;

			public InProcess()
			{
				StandIn.Engine.PersistentDataPath = HostRun.NewSave();
				Handler = Make<M.GameHandler>();
				Handler.OnlyLogic = true;
				Handler.BotActive = true;
				Handler.TapToSkipEndGameBoostButton = Make<Transform>().gameObject;
				Objectives = Make<M.LevelObjectives>();
				board = Make<M.Board>();
			}

			T Make<T>() where T : Component
			{
				GameObject go = new GameObject(typeof(T).Name);
				made.Add(go);
				return go.GetComponent<T>() ?? go.AddComponent<T>();
			}

			M.Tile NewTile(int x, int y)
			{
				M.Tile t = Make<M.Tile>();
				t.tileData = new BlockBlastTwo.TileData { X = x, Y = y, Exist = true };
				return t;
			}

			/// <summary>A full 9 x 9 board of empty tiles.</summary>
			public void Grid()
			{
				board.BoardTiles.Clear();
				for (int x = 0; x < 9; x++)
				{
					board.BoardTiles.Add(new List<M.Tile>());
					for (int y = 0; y < 9; y++) board.BoardTiles[x].Add(NewTile(x, y));
				}
			}

			/// <summary>Blue cubes on the given tiles, the one at index starter swapped in: "matchType changeMain".</summary>
			public string Shape(int starter, params (int x, int y)[] cells)
			{
				var tiles = new List<M.Tile>();
				foreach (var c in cells)
				{
					M.Tile t = NewTile(c.x, c.y);
					Cube(Color.A).SetTile(t);
					tiles.Add(t);
				}
				M.MatchResult r = M.MatchLogic.GetShapesMatchResults(new List<M.Tile> { tiles[starter] }, tiles, false)[0];
				return r.matchType + " " + r.changeMain;
			}

			/// <summary>Two boosts side by side in the middle of the board, the second swapped onto the first.</summary>
			public M.MatchResult Combine(M.PlayObjectBaseLogic a, M.PlayObjectBaseLogic b)
			{
				Grid();
				for (int x = 0; x < 9; x++)
					for (int y = 0; y < 9; y++)
						if (!((x == 4 || x == 5) && y == 4)) Cube(Color.A).SetTile(board.BoardTiles[x][y]);
				a.SetTile(board.BoardTiles[4][4]);
				b.SetTile(board.BoardTiles[5][4]);
				Action<M.CounterByReferance> effect = null;
				return M.MatchLogic.GetBoostsMatchResults(new List<M.Tile> { board.BoardTiles[4][4], board.BoardTiles[5][4] }, ref effect)[0];
			}

			public void Dispose()
			{
				foreach (GameObject go in made) UnityEngine.Object.DestroyImmediate(go);
			}
		}
	}
}
