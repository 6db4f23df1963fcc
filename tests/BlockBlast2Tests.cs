/*
 * Drives the Block Blast Two scenes end to end and also checks its logic in process. The
 * end-to-end tests build a command list with Play and Tap and pass it, with seeded PlayerPrefs, to
 * HostRun through Run. They then read the returned log with Block, which slices out one command's
 * output, and Board, which turns cube sprites back into tile coordinates. The in-process tests use
 * InProcess to build a GameHandler, LevelObjectives, a Board and rows of tiles, and call the logic
 * directly. InProcess must be disposed so the GameObjects it made are destroyed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BlockBlastTwo;
using UnityEngine;
using Xunit;
using Color = BlockBlastTwo.PlayObjectBaseLogic.PlayObjectColor;
using Kind = BlockBlastTwo.PlayObjectBaseLogic.PlayObjectType;

namespace Tests
{
	// Block Blast Two: play a level from the map to its end. Levels (Assets/BlockBlast2): 1 pairs,
	// 2 a plus of five with boxes, 3 a plus of seven with jails, ice and a missile beside a bomb, 4 a plus
	// of nine with balloons, 5 a checkerboard of two colours with two moves. Tile (x, y) is at world
	// (-2.4 + 0.6 x, -2.05 + 0.6 y).
	public class BlockBlast2Tests
	{
		// ---- the jobs, from the map ----

		[Fact]
		public void TapOnAGroupBlastsItAndALoneCubeSpendsNothing()
		{
			// A lone cube at (3, 4) is tapped first and must answer CANT CLICK with the counter
			// still at 20; the pair at (4, 4) and (4, 5) is blasted next and spends one move.
			string log = Run(null, Play(1, "show BoardParent", Tap(3, 4), "show Text - Moves", Tap(4, 4), "wait 2", "show Canvas/topBar(Clone)",
				"call BarFront Image.get_fillAmount", "call Managers BloackBlastTwoOverRideEvents.GetScore", "show BoardParent"));
			// Tap(4, 4) is the tap at world (0, 0.35). Splitting on that echoed command puts the
			// start and the lone-cube tap in after[0], and everything from the pair's blast onward
			// in after[1].
			string[] after = log.Split("> " + Tap(4, 4));
			Assert.Contains("CANT CLICK", after[0]);
			Assert.Contains("text=\"20\"", Block(after[0], "show Text - Moves"));
			// Block takes the first board dump, made before any tap, so before holds the starting
			// colours; both cubes of the blasted pair have colour index 0.
			var before = Board(Block(log, "show BoardParent"));
			var now = Board(Block(after[1], "show BoardParent"));
			Assert.Equal(0, before[(4, 4)]);
			Assert.Equal(0, before[(4, 5)]);
			Assert.Equal(79, now.Count);
			// The cubes at (4, 6), (4, 7) and (4, 8) must each drop two rows, so their colours now
			// sit at (4, 4) to (4, 6).
			Assert.Equal(new[] { before[(4, 6)], before[(4, 7)], before[(4, 8)] }, new[] { now[(4, 4)], now[(4, 5)], now[(4, 6)] });
			Assert.Contains("Text - Moves (-2.19, 4.43) text=\"19\"", after[1]);
			// This is the same counter the restart test reads as 10 at the start, so the two
			// blasted cubes take it to 8.
			Assert.Contains("Objective2/Text - ObjectiveCount (0.48, 4.29) text=\"8\"", after[1]);
			// The call output reads "= value"; Substring(2) drops the "= " so the fill amount can
			// be parsed, and it must be above zero once points are scored.
			Assert.True(float.Parse(Block(after[1], "call BarFront").Trim().Substring(2), CultureInfo.InvariantCulture) > 0f);
			Assert.Equal("= 20", Block(after[1], "call Managers").Trim());
		}

		[Fact]
		public void SevenMakeABombAndTappingTheBombFiresIt()
		{
			// Tapping (4, 4) on level 3 blasts a group of seven, which leaves a bomb that falls to
			// tile (4, 2), world (0, -0.85). The second tap, Tap(4, 2), hits that bomb.
			string log = Run("\"mlc\":2", Play(3, Tap(4, 4), "wait 4", "show BoardParent", "call Managers BloackBlastTwoOverRideEvents.GetScore",
				Tap(4, 2), "wait 6", "show BoardParent", "call Managers BloackBlastTwoOverRideEvents.GetScore", "show Text - Moves"));
			// parts[0] holds the log up to the bomb tap and parts[1] everything after it.
			string[] parts = log.Split("> " + Tap(4, 2));
			Assert.Contains("BoardParent/Bomb(Clone) (0, -0.85)", parts[0]);
			Assert.Equal("= 70", Block(parts[0], "call Managers").Trim());
			Assert.DoesNotContain("Bomb(Clone) (0, -0.85)", parts[1]);
			// The bomb adds 120 to the 70 the group scored, giving 190.
			Assert.Equal("= 190", Block(parts[1], "call Managers").Trim());
			// the bomb cleared 3 x 3 round (4, 2); nothing falls through the jail at (3, 7), so column 3 keeps its gaps
			var board = Board(Block(parts[1], "show BoardParent"));
			Assert.Equal(73, board.Count);
			Assert.DoesNotContain(board.Keys, t => t.Item1 == 3 && t.Item2 >= 3 && t.Item2 <= 6);
			Assert.Contains("text=\"13\"", Block(parts[1], "show Text - Moves"));
		}

		[Fact]
		public void BoostersAreCountedInPrefsAndBoughtWithCoins()
		{
			// Starts with 100 coins. The first boost click shows the instructions, the second
			// opens the buy panel, the Wand is bought and used on Tap(0, 0), and then the Brush is
			// tried.
			string log = Run("\"cur\":100", Play(1, "click boostAparent", "wait 1", "show InstructionsPanel", "click InstructionsPanel/Button - Exit", "wait 1",
				"click boostAparent", "wait 1", "show BuyBoostPanel", "click BuyBoostPanel/Button - Buy", "wait 1", "prefs", "show boostAparent",
				"click boostAparent", Tap(0, 0), "wait 3", "prefs", "show boostAparent", "show Text - Moves",
				"click boostCparent", "wait 1", "show BuyBoostPanel", "click BuyBoostPanel/Button - Buy", "wait 1", "show IAPPanel", "prefs"));
			Assert.Contains("InstructionsPanel/Text - A", Block(log, "show InstructionsPanel"));
			// buys[0] runs up to the Wand purchase, buys[1] from there up to the Brush purchase,
			// and buys[2] after that.
			string[] buys = log.Split("> click BuyBoostPanel/Button - Buy");
			Assert.Contains("Text - Name (0, 2.08) text=\"Wand\"", buys[0]);
			Assert.Contains("Text - Price (0.31, -1.56) text=\"75\"", buys[0]);
			// uses[0] is the state after buying and before using the Wand; uses[1] is everything
			// after the tap with it.
			string[] uses = buys[1].Split("> " + Tap(0, 0));
			Assert.Contains("Wand = 3", uses[0]);
			// Buying costs 75 of the 100 coins, which leaves 25, and raises the Wand stock to 3.
			Assert.Contains("cur = 25", uses[0]);
			Assert.Contains("boostAparent/Text - ObjectiveCount (-0.52, -3.89) text=\"3\"", uses[0]);
			Assert.Contains("Wand = 2", uses[1]);
			Assert.Contains("boostAparent/Text - ObjectiveCount (-0.52, -3.89) text=\"2\"", uses[1]);
			// Using the Wand takes one from its stock but no move, so the counter stays at 20.
			Assert.Contains("text=\"20\"", Block(uses[1], "show Text - Moves"));
			Assert.Contains("Text - Name (0, 2.08) text=\"Brush\"", uses[1]);
			Assert.Contains("Text - Price (0.31, -1.56) text=\"150\"", uses[1]);
			// At 25 coins the 150 Brush cannot be paid, so the shop panel opens instead, the coins
			// stay at 25 and no Brush count is saved.
			Assert.Contains("IAPPanel/Text - Title (0, 2.81) text=\"Shop\"", buys[2]);
			Assert.Contains("cur = 25", buys[2]);
			Assert.DoesNotContain("Brush =", buys[2]);
		}

		[Fact]
		public void WinSpendsTheMovesLeftSavesStarsAndOpensTheNextLevel()
		{
			// Level 1 is already marked done with three stars. On level 2 the first tap leaves a
			// missile at world (0, -0.25), tile (4, 3), and the skip button then leads to the won
			// panel with 0 moves left.
			string log = Run("\"mlc\":1,\"lsta1\":3", Play(2, Tap(4, 4), "wait 2", "show BoardParent", "wait 2", "show Button - TapToSkip",
				"click Button - TapToSkip", "wait 3", "show GameOverPanel", "show Text - Moves", "prefs", "click GameOverPanel/Button - Exit", "wait 2", "show Level 2", "show Level 3"));
			Assert.Contains("BoardParent/Missle(Clone) (0, -0.25)", Block(log, "show BoardParent"));
			Assert.Contains("Canvas/Button - TapToSkip (0, -2.95)", log);
			string won = Block(log, "show GameOverPanel");
			Assert.Contains("Text - Status (0, 2.4) text=\"Game Won\"", won);
			Assert.Contains("Text - Play (0, -1.25) text=\"Next\"", won);
			Assert.Contains("text=\"0\"", Block(log, "show Text - Moves"));
			string prefs = Block(log, "prefs");
			Assert.Contains("mlc = 2", prefs);
			Assert.Contains("lsta2 = 3", prefs);
			// The score is read from the won panel, so the saved lsco2 must match it whatever its
			// value.
			string score = Regex.Match(won, "Score : (\\d+)").Groups[1].Value;
			Assert.Contains("lsco2 = " + score, prefs);
			// Only the log after leaving the panel is searched, so the Map scene must load on
			// Exit.
			string map = log.Substring(log.IndexOf("> click GameOverPanel/Button - Exit"));
			Assert.Contains("[scene] Map", map);
			Assert.Contains("Level 2/Star3 (0.21, -2.66) image=Star[0]", map);
			Assert.Contains("Level 3 (1.3, -0.78) image=Balls[1] [button]", map);
		}

		[Fact]
		public void ABoardWithoutGroupsShufflesAndRunningOutOfMovesEndsInALoss()
		{
			// On level 5 the taps use up the moves. Declining the out-of-moves panel with Exit
			// must then lose the level.
			string log = Run("\"mlc\":4", Play(5, "show BoardParent", Tap(4, 4), "wait 4", Tap(4, 4), "wait 4", Tap(2, 6), "wait 4", Tap(6, 2), "wait 4",
				"show NoMovesPanel", "click NoMovesPanel/Button - Exit", "wait 2", "show GameOverPanel", "prefs"));
			var board = Board(Block(log, "show BoardParent"));
			Assert.Equal(78, board.Count);
			Assert.Equal(38, board.Values.Count(c => c == 0));
			// The board is dumped right after the start. A checkerboard has no same-coloured
			// horizontal neighbours, so finding such a pair shows it was shuffled before play.
			Assert.Contains(board, t => board.TryGetValue((t.Key.Item1 + 1, t.Key.Item2), out int right) && right == t.Value);
			Assert.Contains("NoMovesPanel/Text - Title (0, 2.81) text=\"Out of moves\"", Block(log, "show NoMovesPanel"));
			string lost = Block(log, "show GameOverPanel");
			Assert.Contains("Text - Status (0, 2.4) text=\"Game Lost\"", lost);
			Assert.Contains("Text - Play (0, -1.25) text=\"Retry\"", lost);
			string prefs = Block(log, "prefs");
			// The loss is saved as looslvl 5 and looscou 1, and no lsta5 entry is written.
			Assert.Contains("looslvl = 5", prefs);
			Assert.Contains("looscou = 1", prefs);
			Assert.DoesNotContain("lsta5", prefs);
		}

		[Fact]
		public void PauseMenuRestartsTheLevelOrGoesBackToTheMap()
		{
			// A pair is blasted, and then the pause menu restarts the level through the start
			// panel. After Play the counters must be back at 20 moves and 10 goal pieces, and the
			// game scene must have loaded twice.
			string log = Run(null, Play(1, Tap(4, 4), "wait 2", "click button - Menu", "wait 1", "show PauseGamePanel", "click PauseGamePanel/Button - Restart", "wait 1",
				"show StartGamePanel", "click Button - Play", "wait 3", "show Canvas/topBar(Clone)", "click button - Menu", "wait 1", "click PauseGamePanel/Button - Map", "wait 1"));
			Assert.Contains("PauseGamePanel/Button - Restart (0, 0) image=Button - Restart [button]", Block(log, "show PauseGamePanel"));
			Assert.Contains("StartGamePanel/Text - Level (0, 2.6) text=\"Level 1\"", Block(log, "show StartGamePanel"));
			string again = Block(log, "show Canvas/topBar(Clone)");
			Assert.Contains("Text - Moves (-2.19, 4.43) text=\"20\"", again);
			Assert.Contains("Text - ObjectiveCount (0.48, 4.29) text=\"10\"", again);
			Assert.Equal(2, Regex.Matches(log, "\\[scene\\] BlockBlast2Game").Count);
			Assert.Contains("[scene] Map", log.Substring(log.IndexOf("> click PauseGamePanel/Button - Map")));
		}

		// ---- the rules the jobs rest on ----

		// Same colour joins; a jail joins but the search stops there; boosts join boosts only.
		[Fact]
		public void GroupSearchJoinsSameColourStopsAtJailsAndKeepsBoostsApart()
		{
			// Disposing destroys every GameObject made for the handler, the objectives, the board
			// and the tiles.
			using (var game = new InProcess())
			{
				Tile[] row = game.Row(Cube(Color.A), Cube(Color.A), Cube(Color.B), Cube(Color.A));
				// Each Row call links tiles only within itself. The search from row[0] reaches
				// row[1], stops at the B cube and never reaches the A cube in row[3].
				Assert.Equal(new[] { row[0], row[1] }, game.Handler.GetConnectedTiles(row[0]));
				Tile[] jailed = game.Row(Cube(Color.C), Cube(Color.C), Cube(Color.C));
				new JailLogic { MainType = Kind.JAIL }.SetTile(jailed[1]);
				// The jail is laid over the middle cube. The group from jailed[0] takes in
				// jailed[1] but not jailed[2] behind it.
				Assert.Equal(new[] { jailed[0], jailed[1] }, game.Handler.GetConnectedTiles(jailed[0]));
				Tile[] boosts = game.Row(new MissleLogic { MainType = Kind.MISSLE_HORIZONTAL }, new BombLogic { MainType = Kind.BOMB }, Cube(Color.NON));
				Assert.Equal(new[] { boosts[0], boosts[1] }, game.Handler.GetConnectedTiles(boosts[0]));
				// A cube of colour NON next to the bomb forms a group of one.
				Assert.Equal(new[] { boosts[2] }, game.Handler.GetConnectedTiles(boosts[2]));
			}
		}

		// Nine or more make a colour destroyer of the tapped colour on the tapped tile (it then falls).
		[Fact]
		public void NineMakeAColourDestroyerOfTheTappedColour()
		{
			// On level 4 the tap at (4, 4) blasts nine or more cubes. The destroyer comes to rest
			// at world (0, -0.85), tile (4, 2).
			string log = Run("\"mlc\":3", Play(4, Tap(4, 4), "wait 4", "show BoardParent"));
			string board = Block(log, "show BoardParent");
			Assert.Contains("BoardParent/ColorDestroy(Clone)/MainSprite (0, -0.85) sprite=ColorBomb[0]", board);
			Assert.DoesNotContain("Missle(Clone)", board);
			Assert.DoesNotContain("Bomb(Clone)", board);
		}

		// A missile beside a bomb: both go and hit three columns and three rows through the tapped tile.
		[Fact]
		public void MissileAndBombCombineIntoAThreeWideCross()
		{
			string log = Run("\"mlc\":2", Play(3, "show BoardParent", Tap(0, 0), "wait 4", "show BoardParent", "show Objectives"));
			// before is the board dumped ahead of the tap; after is taken from the log past Tap(0,
			// 0), the point (-2.4, -2.05).
			string before = Block(log, "show BoardParent"), after = Block(log.Substring(log.IndexOf("> " + Tap(0, 0))), "show BoardParent");
			Assert.Contains("Jail(Clone) (-1.8, 2.15)", before);
			Assert.DoesNotContain("Missle(Clone)", after);
			Assert.DoesNotContain("Bomb(Clone)", after);
			// The jail at (-1.8, 2.15) is tile (1, 7), since (-1.8 + 2.4) / 0.6 = 1 and (2.15 +
			// 2.05) / 0.6 = 7. Column 1 lies inside the three columns through column 0, so that
			// jail goes, while those in columns 2 and 3 stay.
			Assert.DoesNotContain("Jail(Clone) (-1.8, 2.15)", after);
			Assert.Contains("Jail(Clone) (-1.2, 2.15)", after);
			Assert.Contains("Jail(Clone) (-0.6, 2.15)", after);
			Assert.Equal(3, Regex.Matches(after, @"FrontIce\(Clone\) ").Count);
			Assert.Contains("text=\"2\"", Block(log, "show Objectives"));
		}

		// A colour goal counts only cubes of its colour, a goal named twice is summed, and counts stop at zero.
		[Fact]
		public void ObjectivesCountMatchingPiecesSumRepeatsAndStopAtZero()
		{
			using (var game = new InProcess())
			{
				LevelObjectives objectives = game.Objectives;
				objectives.CreateAnalizedObjectives(new List<ObjectiveData>
				{
					new ObjectiveData { type = 10002, count = 2 }, new ObjectiveData { type = 7, count = 1 }, new ObjectiveData { type = 10002, count = 1 }, new ObjectiveData { type = 0, count = 5 },
				});
				// Four entries give two objectives. The two entries of type 10002 merge into one
				// of count 3, and the type 0 entry is expected to give none.
				Assert.Equal(2, objectives.AnalizedObjectives.Count);
				ObjectiveCalculater cubes = objectives.AnalizedObjectives[0], boxes = objectives.AnalizedObjectives[1];
				Assert.Equal(3, cubes.CurrentCount);
				// An A cube leaves the count at 3.
				objectives.OnPlayobjectDestroyed(Cube(Color.A), false);
				Assert.Equal(3, cubes.CurrentCount);
				// Five B cubes, two more than needed, bring the count to 0 and no lower.
				for (int i = 0; i < 5; i++) objectives.OnPlayobjectDestroyed(Cube(Color.B), false);
				Assert.Equal(0, cubes.CurrentCount);
				Assert.False(boxes.IsCompleted());
				objectives.OnPlayobjectDestroyed(new BoxLogic { MainType = Kind.BOX }, false);
				Assert.True(boxes.IsCompleted());
			}
		}

		// A Hammer clears the 3 x 3 round the tile: the cubes above fall three rows, new ones fill the top, no move is spent.
		[Fact]
		public void CubesFallIntoGapsAndNewOnesFillFromTheTop()
		{
			// Hammer stock 1 and blockblastboostTUT are preset. The Hammer is picked with
			// boostBparent and used on tile (4, 4).
			string log = Run("\"Hammer\":1,\"blockblastboostTUT\":1", Play(1, "show BoardParent", "click boostBparent", Tap(4, 4), "wait 3", "show BoardParent", "show Text - Moves", "prefs"));
			var before = Board(Block(log, "show BoardParent"));
			var after = Board(Block(log.Substring(log.IndexOf("> " + Tap(4, 4))), "show BoardParent"));
			Assert.Equal(79, after.Count);
			// Tiles missing after the hit are skipped. In columns 3 to 5, rows 3 to 5 must hold
			// what was three rows higher, for example after[(4, 3)] equals before[(4, 6)]. Higher
			// rows in those columns take new cubes and are not compared, and every other tile must
			// be unchanged.
			for (int x = 0; x < 9; x++)
				for (int y = 0; y < 9; y++)
				{
					if (!after.ContainsKey((x, y))) continue;
					bool hit = x >= 3 && x <= 5, fell = hit && y >= 3 && y <= 5;
					if (!hit || y < 3) Assert.Equal(before[(x, y)], after[(x, y)]);
					else if (fell) Assert.Equal(before[(x, y + 3)], after[(x, y)]);
				}
			Assert.Contains("text=\"20\"", Block(log, "show Text - Moves"));
			Assert.Contains("Hammer = 0", Block(log, "prefs"));
		}

		// Out of moves loses unless the goals are done: a win on the last move still wins. Moves come from the level's rules.
		[Fact]
		public void WinNeedsEveryGoalAndBeatsRunningOutOfMoves()
		{
			using (var game = new InProcess())
			{
				// RepeatCount is static, so it is set to 1 only around ReadLevelJson and reset to
				// 0 before it can reach other tests.
				GameHandler.RepeatCount = 1;
				game.Handler.ReadLevelJson("{\"Mease\":\"0\",\"Hmode\":\"h\",\"rules\":{\"moves\":\"20\",\"score\":\"1000\",\"colors\":\"3\"},\"board\":{},\"objs\":{\"0\":{\"type\":\"10001\",\"count\":\"1\"}}}");
				GameHandler.RepeatCount = 0;
				// From moves 20 and score 1000 in the rules, the handler yields 14 moves, a target
				// of 340 and star scores of 102, 238 and 408.
				Assert.Equal(14, game.Handler.MaxMoves);
				Assert.Equal(340, game.Handler.TargetScore);
				Assert.Equal(new[] { 102, 238, 408 }, game.Handler.GetStarsScore());
				game.Objectives.CreateAnalizedObjectives(new List<ObjectiveData> { new ObjectiveData { type = 10001, count = 1 } });
				var ends = new List<string>();
				game.Handler.OnGameOver += (win, done) => ends.Add(win + " " + done);
				// MovesUsed equals MaxMoves, so the next OnMoveFinish finds the moves spent while
				// the one objective is still open.
				game.Handler.MovesUsed = 14;
				game.Handler.OnMoveFinish();
				Assert.Equal(new[] { "False True" }, ends);
				game.Objectives.OnPlayobjectDestroyed(Cube(Color.A), false);
				game.Handler.OnMoveFinish();
				// Once an A cube is destroyed, OnMoveFinish raises OnGameOver twice more, first
				// (True, False) and then (True, True), so the spent moves no longer make it a
				// loss.
				Assert.Equal(new[] { "False True", "True False", "True True" }, ends);
			}
		}

		// A jail over a cube takes the tile's hit and the cube stays; a balloon is hit only by its own colour.
		[Fact]
		public void JailsTakeTheHitFirstAndBalloonsOnlyTheirOwnColour()
		{
			using (var game = new InProcess())
			{
				Tile tile = game.Row(Cube(Color.A))[0];
				JailLogic jail = new JailLogic { MainType = Kind.JAIL };
				jail.SetTile(tile);
				// A hit from a B cube is queued on the tile and applied. The jail is removed, and
				// the cube is the only object left.
				tile.pendingHitData = Hit(Cube(Color.B));
				tile.ActHitTilesData(new CounterByReferance());
				Assert.False(tile.IsJail());
				Assert.Single(tile.ObjectsInTile);
				BallonsLogic balloon = new BallonsLogic { MainType = Kind.BALLOON_A, SubType = Color.A };
				// The balloon's SubType A decides the matter: an A cube's hit can land and a B
				// cube's cannot.
				Assert.True(balloon.GetCanBeHit(Hit(Cube(Color.A))));
				Assert.False(balloon.GetCanBeHit(Hit(Cube(Color.B))));
			}
		}

		// ---- helpers ----

		static string Run(string prefs, string[] commands)
		{
			// Each run gets a new save folder. Its playerprefs.json seeds the ints with strted 1,
			// and a non-null prefs is a raw JSON fragment of more int pairs appended after a
			// comma, for example "mlc":2.
			string save = HostRun.NewSave();
			File.WriteAllText(Path.Combine(save, "playerprefs.json"), "{\"ints\":{\"strted\":1" + (prefs == null ? "" : "," + prefs) + "}}");
			// The log that comes back echoes each command on a line starting with "> ", followed
			// by its output, which is the layout Block parses.
			return HostRun.Run("BlockBlast2", save, commands);
		}

		static string[] Play(int level, params string[] then)
		{
			// Every end-to-end test starts on the map: it opens the level, presses Play and waits
			// 4 seconds before the given commands.
			return new[] { "click Level " + level, "wait 1", "click Button - Play", "wait 4" }.Concat(then).ToArray();
		}

		static string Tap(int x, int y)
		{
			// Maps tile (x, y) to the world point, written with at most two decimals in invariant
			// culture. For example, Tap(4, 2) taps (0, -0.85) and Tap(0, 0) taps (-2.4, -2.05).
			return string.Format(CultureInfo.InvariantCulture, "tap {0:0.##} {1:0.##}", -2.4f + 0.6f * x, -2.05f + 0.6f * y);
		}

		/// <summary>The output of the first command that starts with the given text.</summary>
		static string Block(string log, string command)
		{
			// The match is by prefix, so "call Managers" finds the full call line, and the first
			// match wins.
			int at = log.IndexOf("> " + command);
			Assert.True(at >= 0, "no " + command);
			// The block starts after the command's own line and ends with the newline before the
			// next echoed command; if no command follows, it runs to the end of the log.
			int start = log.IndexOf('\n', at) + 1, end = log.IndexOf("\n> ", start);
			return end < 0 ? log.Substring(start) : log.Substring(start, end - start + 1);
		}

		/// <summary>The cubes shown on the board: colour index by tile.</summary>
		static Dictionary<(int, int), int> Board(string show)
		{
			var board = new Dictionary<(int, int), int>();
			// Only NormalCube main sprites with a one-digit Items index are read, so jails, bombs
			// and other pieces are not counted.
			foreach (Match m in Regex.Matches(show, @"NormalCube\(Clone\)/MainSprite \((-?[\d.]+), (-?[\d.]+)\) sprite=Items\w*\[(\d)\]"))
			{
				// Reverses Tap: (world + offset) / 0.6, rounded to absorb the two-decimal
				// positions in the log. For example, (0, -0.85) gives tile (4, 2).
				int x = (int)Math.Round((float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) + 2.4f) / 0.6f);
				int y = (int)Math.Round((float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) + 2.05f) / 0.6f);
				// A second cube at the same tile overwrites the first.
				board[(x, y)] = int.Parse(m.Groups[3].Value);
			}
			return board;
		}

		static NormalCubeLogic Cube(Color color)
		{
			return new NormalCubeLogic { MainType = Kind.NORMAL_CUBE, SubType = color };
		}

		static HitTreeData Hit(PlayObjectBaseLogic hitter)
		{
			// The given piece is the hitter, under an empty parent node.
			return new HitTreeData { parent = new HitTreeData(), hitData = new HitData { playObject = hitter } };
		}

		/// <summary>The level's logic in this process, without its pictures (GameHandler.OnlyLogic, as the bot
		/// plays): a handler, objectives and tiles in a row. Everything made is destroyed at the end.</summary>
		sealed class InProcess : IDisposable
		{
			readonly List<GameObject> made = new List<GameObject>();
			public readonly GameHandler Handler;
			public readonly LevelObjectives Objectives;
			/// <summary>
			/// The next row index; each Row call takes one.
			/// </summary>
			int rows;

			public InProcess()
			{
				// Each instance points the engine's persistent data path at its own new save
				// folder.
				StandIn.Engine.PersistentDataPath = HostRun.NewSave();
				Handler = Make<GameHandler>();
				Handler.OnlyLogic = true;
				Handler.BotActive = true;
				// Make<Transform> returns the Transform that every new GameObject already has, so
				// the button is simply a fresh GameObject.
				Handler.TapToSkipEndGameBoostButton = Make<Transform>().gameObject;
				Objectives = Make<LevelObjectives>();
				Make<BlockBlastTwo.Board>();
			}

			T Make<T>() where T : Component
			{
				GameObject go = new GameObject(typeof(T).Name);
				made.Add(go);
				// GetComponent is tried first, so a component the GameObject already holds, such
				// as Transform, is reused rather than added.
				return go.GetComponent<T>() ?? go.AddComponent<T>();
			}

			/// <summary>Tiles side by side, each holding the given piece, neighbours of each other.</summary>
			public Tile[] Row(params PlayObjectBaseLogic[] pieces)
			{
				Tile[] row = new Tile[pieces.Length];
				for (int x = 0; x < pieces.Length; x++)
				{
					row[x] = Make<Tile>();
					// Y is the row counter, so tiles from different Row calls never share
					// coordinates; X counts from 0 within the row.
					row[x].tileData = new TileData { X = x, Y = rows, Exist = true };
					pieces[x].SetTile(row[x]);
					// Each link is added in both directions, and only between adjacent tiles of
					// the same row.
					if (x > 0) { row[x].Neighbors.Add(row[x - 1]); row[x - 1].Neighbors.Add(row[x]); }
				}
				rows++;
				return row;
			}

			public void Dispose()
			{
				// DestroyImmediate removes the objects at once rather than at the end of a frame.
				foreach (GameObject go in made) UnityEngine.Object.DestroyImmediate(go);
			}
		}
	}
}
