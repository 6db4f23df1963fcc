/*
 * Drives the Bubble Shooter scenes from the map through HostRun and checks what the log shows.
 * Play and Save seed playerprefs.json in a new save folder with strted 1, 20 coins and the test's
 * own ints. After slices out the output of the n-th command that starts with a given text. Moves,
 * Goal and Sprite then pull single values out of that text with regular expressions.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	// Bubble Shooter: play a level from the map to its end. The cannon shoots from (0, -3.3);
	// level 1 hangs red groups (BubblesSprites[0]) with a blue and a green below the right one.
	public class BubbleShooterTests
	{
				/// <summary>From the map into a level; ints are saved PlayerPrefs (e.g. "\"mlc\":1"); levels past 1 open with an element tutorial, closed here.</summary>
		static string Play(int level, string ints, params string[] commands)
		{
			string save = HostRun.NewSave();
			// ints is appended after a comma unless it is empty, so its pairs sit next to strted 1
			// and cur 20 in the ints object.
			File.WriteAllText(Path.Combine(save, "playerprefs.json"), "{\"ints\":{\"strted\":1,\"cur\":20" + (ints == "" ? "" : "," + ints) + "}}");
			string[] start = { "click Level " + level, "wait 1", "click Button - Play", "wait 4" };
			if (level > 1) start = start.Concat(new[] { "click Button - OK", "wait 1" }).ToArray();
			return HostRun.Run("BubbleShooter", save, start.Concat(commands).ToArray());
		}

		/// <summary>The output of the n-th command that starts with the given text.</summary>
		static string After(string log, string command, int n = 1)
		{
			int at = -1;
			// Each pass searches from just past the previous match, so n = 2 finds the second
			// command starting with the text.
			for (int i = 0; i < n; i++) at = log.IndexOf("> " + command, at + 1);
			Assert.True(at >= 0, "no command " + command);
			// The slice includes the echoed command line itself and runs up to the newline before
			// the next echoed command.
			int end = log.IndexOf("\n> ", at + 1);
			return end < 0 ? log.Substring(at) : log.Substring(at, end - at);
		}

		/// <summary>
		/// The two non-space tokens skip the logged coordinate pair. With no match the result is
		/// the empty string.
		/// </summary>
		static string Moves(string s) { return Regex.Match(s, "Text - Moves \\S+ \\S+ text=\"(\\d+)\"").Groups[1].Value; }
		/// <summary>
		/// Reads the counter under Objective2 unless another slot is given.
		/// </summary>
		static string Goal(string s, int slot = 2) { return Regex.Match(s, "Objective" + slot + "/Text - ObjectiveCount \\S+ \\S+ text=\"(\\d+)\"").Groups[1].Value; }

		// ---- jobs ----

		[Fact]
		public void AShotBouncesOffTheWallSticksPopsItsColourDropsWhatHungFromItAndCounts()
		{
			// Three taps: one aimed left at the wall, one below the cannon line, and one at (1.8,
			// 2) toward the blue.
			string log = Play(1, "", "show GridMovement", "tap -2.5 -1", "wait 3", "show", "tap 0 -3.5", "wait 2", "show TopPanel_1", "tap 1.8 2", "wait 3", "show");
			// After counts every command starting with "show": "show GridMovement" is the 1st, the
			// bare "show" after the wall shot the 2nd, "show TopPanel_1" the 3rd and the bare
			// "show" after the last tap the 4th.
			string before = After(log, "show GridMovement"), shot = After(log, "show", 2), stuck = After(log, "show", 4);
			Assert.Contains("BallsParent/NORMAL_BUBBLE(Clone)/MainSprite (1.1, 2.38) sprite=BubblesSprites[1]", before);
			Assert.Contains("BallsParent/NORMAL_BUBBLE(Clone)/MainSprite (1.38, 1.91) sprite=BubblesSprites[2]", before);
			// the red group of four and the shot pop; the blue and green below it fall
			foreach (string gone in new[] { "(0, 3.32)", "(0.55, 3.32)", "(1.1, 3.32)", "(0.83, 2.85)", "(1.1, 2.38)", "(1.38, 1.91)" })
				Assert.DoesNotContain("BallsParent/NORMAL_BUBBLE(Clone) " + gone, shot);
			Assert.Contains("BallsParent/NORMAL_BUBBLE(Clone) (-1.66, 3.32)", shot);
			Assert.Equal("19", Moves(shot));
			// The goal counter drops from the 8 it starts with, as the restart test shows, to 3.
			Assert.Equal("3", Goal(shot));
			Assert.Contains("Score - Text (2.81, 4.27) text=\"70\"", shot);
			Assert.Equal("19", Moves(After(log, "show TopPanel_1")));   // a tap below the cannon line shoots nothing
			// a red next to the blue matches nothing and stays where it hit
			Assert.Contains("BallsParent/NORMAL_BUBBLE(Clone)/MainSprite (1.93, 2.85) sprite=BubblesSprites[0]", stuck);
			Assert.Equal("18", Moves(stuck));
			// The stuck red pops nothing, so the goal stays at 3 while a move is still spent.
			Assert.Equal("3", Goal(stuck));
		}

		[Fact]
		public void TheSwitchButtonSwapsTheShootingAndWaitingBalls()
		{
			// On level 4 the balls are read before and after Switch.
			string log = Play(4, "\"mlc\":3", "show", "click Button - Switch", "wait 1", "show", "prefs");
			string shooting = Sprite(After(log, "show"), "(0, -3.3)"), waiting = Sprite(After(log, "show"), "(-0.8, -3.9)");
			// The two balls must differ, or a swap would look the same as no swap.
			Assert.NotEqual(shooting, waiting);
			Assert.Equal(waiting, Sprite(After(log, "show", 2), "(0, -3.3)"));
			Assert.Equal(shooting, Sprite(After(log, "show", 2), "(-0.8, -3.9)"));
			Assert.Contains("SwitchBallFirstTime = 1", After(log, "prefs"));
		}

		static string Sprite(string show, string at)
		{
			// The (?m)^ anchor keeps only lines that begin with NORMAL_BUBBLE(Clone), not the
			// balls logged under BallsParent. The result is the sprite name, or empty if no such
			// ball is at that position.
			return Regex.Match(show, "(?m)^NORMAL_BUBBLE\\(Clone\\)/MainSprite " + Regex.Escape(at) + " sprite=(\\S+)").Groups[1].Value;
		}

		static string Save(string ints)
		{
			string save = HostRun.NewSave();
			// Unlike Play, ints is always appended after a comma, so callers pass at least one
			// pair.
			File.WriteAllText(Path.Combine(save, "playerprefs.json"), "{\"ints\":{\"strted\":1,\"cur\":20," + ints + "}}");
			return save;
		}

		[Fact]
		public void BottomBarBoostsExplainThemselvesSellForCoinsAndSpendTheirStock()
		{
			// Starts with 200 coins and one bk3. The first boostCparent click shows instructions
			// and the second turns Super Aim on; the Super Ball is then bought on boostAparent and
			// used.
			string log = Play(1, "\"cur\":200,\"bk3\":1", "click boostCparent", "wait 1", "show InstructionsPanel", "click InstructionsPanel/Button - Exit", "wait 0.3",
				"show BallPath", "click boostCparent", "show BallPath", "prefs", "tap 1.8 2", "wait 3",
				"click boostAparent", "wait 1", "show BuyBoostPanel", "click BuyBoostPanel/Button - Buy", "wait 1", "prefs",
				"click boostAparent", "wait 1", "show FIREBALL(Clone)", "show boostAparent", "prefs");
			Assert.Contains("Text - SuperBall", After(log, "show InstructionsPanel"));
			Assert.Contains("Text - Name (0, 2.08) text=\"SuperBall\"", After(log, "show BuyBoostPanel"));
			Assert.Contains("Text - Price (0.31, -1.56) text=\"75\"", After(log, "show BuyBoostPanel"));
			// The second prefs dump follows the purchase: bk1 is 3, and 200 - 75 leaves 125 coins.
			string bought = After(log, "prefs", 2);
			Assert.Contains("bk1 = 3", bought);
			Assert.Contains("cur = 125", bought);
			Assert.DoesNotContain("bk0 =", bought);
			Assert.Contains("FIREBALL(Clone) (0, -3.3)", After(log, "show FIREBALL(Clone)"));
			Assert.Contains("boostAparent/Image - V", After(log, "show boostAparent"));
			// Using the Super Ball loads the fireball at the cannon, ticks the button and lowers
			// bk1 to 2.
			Assert.Contains("bk1 = 2", After(log, "prefs", 3));
			// Super Aim: the aim line (drawn here for the first level's finger) runs to its end
			int plain = Regex.Matches(After(log, "show BallPath"), "BallPathDot").Count;
			int aimed = Regex.Matches(After(log, "show BallPath", 2), "BallPathDot").Count;
			// The first path dump must have some dots, and the second, taken with Super Aim on,
			// must have more.
			Assert.True(plain > 0 && aimed > plain, plain + " dots, with Super Aim " + aimed);
			// The first prefs dump, taken right after Super Aim is turned on, shows its stock
			// spent.
			Assert.Contains("bk3 = 0", After(log, "prefs"));
		}

		[Fact]
		public void MatchedColoursFillSuperBallAndBombForFree()
		{
			// 15 matched reds and blues so far; the shot's five reds fill the Super Ball to 20
			string log = Play(1, "\"blockblastboostTUT\":1", "set BoostsHandler BoostsHandler.collectedA 15", "show boostAparent", "tap -2.5 -1", "wait 3", "show boostAparent",
				"click boostAparent", "wait 1", "show FIREBALL(Clone)", "tap 0.3 2", "wait 3",
				"set BoostsHandler BoostsHandler.collectedB 20", "click boostBparent", "wait 1", "show BOMB(Clone)", "prefs");
			// The first dump of the button, made before the shot, shows no effect; the second,
			// made after five reds pop, does.
			Assert.DoesNotContain("BoostEffect", After(log, "show boostAparent"));
			Assert.Contains("boostAparent/BoostEffect", After(log, "show boostAparent", 2));
			Assert.Contains("FIREBALL(Clone) (0, -3.3)", After(log, "show FIREBALL(Clone)"));
			Assert.Contains("BOMB(Clone) (0, -3.3)", After(log, "show BOMB(Clone)"));
			// The free boosts draw nothing from the stock, so neither bk1 nor bk2 is ever saved.
			Assert.DoesNotContain("bk1", After(log, "prefs"));
			Assert.DoesNotContain("bk2", After(log, "prefs"));
		}

		[Fact]
		public void PreGameBoostsChosenOnTheStartPanelArePlacedOnTheBoard()
		{
			// HostRun is called directly because the three boost toggles on the start panel must
			// be clicked before Play; the OK click closes level 5's element tutorial.
			string log = HostRun.Run("BubbleShooter", Save("\"mlc\":4,\"bpk1\":1,\"bpk2\":1,\"bpk3\":1"), "click Level 5", "wait 1",
				"click BoostParentA/Button - Boost", "click BoostParentB/Button - Boost", "click BoostParentC/Button - Boost", "show BoostPanel",
				"click Button - Play", "wait 4", "click Button - OK", "wait 1", "show GridMovement", "prefs");
			// Each chosen boost shows an Image - V tick, so three are expected.
			Assert.Equal(3, Regex.Matches(After(log, "show BoostPanel"), "/Image - V \\(").Count);
			string board = After(log, "show GridMovement");
			Assert.Contains("BallsParent/MINI_BOMB(Clone)/MainSprite", board);
			Assert.Contains("BallsParent/ROCKETS(Clone)/MainSprite", board);
			Assert.Contains("BallsParent/MULTI_COLOR_BOMB(Clone)/MainSprite", board);
			string prefs = After(log, "prefs");
			Assert.Contains("bpk1 = 0", prefs);
			Assert.Contains("bpk3 = 0", prefs);
		}

		[Fact]
		public void TheFirstLevelShowsTheAimingFingerAndEachElementTutorialShowsOnce()
		{
			// On level 1 the finger shows at the start and is gone after the first shot; "! no
			// active object" is how the log answers a show of a hidden object.
			string log = Play(1, "", "show TutorialFinger", "tap -2.5 -1", "wait 1", "show TutorialFinger");
			Assert.Contains("TutorialFinger (", After(log, "show TutorialFinger"));
			Assert.Contains("! no active object TutorialFinger", After(log, "show TutorialFinger", 2));

			// level 2 holds wood and ice: the wood tutorial shows; once the level is won, the ice one shows instead
			log = HostRun.Run("BubbleShooter", Save("\"mlc\":1"), "click Level 2", "wait 1", "click Button - Play", "wait 4", "show TutorialInGamePanel",
				"click Button - OK", "wait 1", "show TutorialFinger", "tap -0.9 2", "wait 3", "tap 0.3 2", "wait 5", "prefs", "click GameOverPanel/Button - Exit", "wait 2",
				"click Level 2", "wait 1", "click Button - Play", "wait 4", "show TutorialInGamePanel");
			Assert.Contains("TutorialInGamePanel/WOOD_BUBBLE/Text - Tutorial", After(log, "show TutorialInGamePanel"));
			// Level 2 shows no aiming finger at any point.
			Assert.Contains("! no active object TutorialFinger", log);
			Assert.Contains("tutsenWOOD_BUBBLE = 1", After(log, "prefs"));
			// The second panel dump belongs to the replay that follows the win.
			string again = After(log, "show TutorialInGamePanel", 2);
			Assert.DoesNotContain("WOOD_BUBBLE", again);
			Assert.Contains("TutorialInGamePanel/ICE_BUBBLE/Text - Tutorial", again);
		}

		[Fact]
		public void WinningShootsTheSpareMovesForScoreSavesTheLevelAndGoesBackToTheMap()
		{
			// Two shots meet level 1's goal. The first TopPanel dump comes 0.5 seconds later,
			// before the spare moves are shot, and the second comes after them.
			string log = Play(1, "", "tap -2.5 -1", "wait 3", "tap -1.38 2", "wait 0.5", "show TopPanel_1", "wait 4", "show TopPanel_1", "show GameOverPanel", "prefs",
				"click GameOverPanel/Button - Exit", "wait 2", "show Level 1", "show Level 2");
			Assert.Contains("Objective2/Image - V", After(log, "show TopPanel_1"));   // the goal is met
			Assert.Contains("Score - Text (2.81, 4.27) text=\"100\"", After(log, "show TopPanel_1"));
			Assert.Equal("0", Moves(After(log, "show TopPanel_1", 2)));
			// The score before the spare moves is 100, and 100 + 18 × 20 gives the 460 shown.
			Assert.Contains("Score - Text (2.81, 4.27) text=\"460\"", After(log, "show TopPanel_1", 2));   // 18 spare moves, 20 each
			string panel = After(log, "show GameOverPanel");
			Assert.Contains("Text - Status (0, 2.4) text=\"Game Won\"", panel);
			Assert.Contains("Text - Score (0, 0.73) text=\"Score : 460\"", panel);
			string prefs = After(log, "prefs");
			Assert.Contains("mlc = 1", prefs);
			Assert.Contains("lsta1 = 2", prefs);
			// The saved score matches the panel's 460.
			Assert.Contains("lsco1 = 460", prefs);
			Assert.Contains("[scene] Map", After(log, "click GameOverPanel/Button - Exit"));
			Assert.Contains("Level 1/Star2 (-1.3, -4.22) image=Star[0]", After(log, "show Level 1"));
			Assert.Contains("Level 1/Star3 (-1.09, -4.22) image=Star[1]", After(log, "show Level 1"));
			Assert.Contains("Level 2 (0, -2.34) image=Balls[1] [button]", After(log, "show Level 2"));
		}

		[Fact]
		public void OutOfMovesOffersMoreMovesAndDecliningLosesTheLevel()
		{
			// MaxMoves is set to 1, so the one shot at (1.8, 2) spends every move without meeting
			// the goal.
			string log = Play(1, "", "set GameHandler GameHandler.MaxMoves 1", "tap 1.8 2", "wait 3", "show NoMovesPanel",
				"click NoMovesPanel/Button - Exit", "wait 2", "show GameOverPanel", "prefs", "click GameOverPanel/Button - Exit", "wait 1");
			Assert.Contains("NoMovesPanel/Text - Title (0, 2.81) text=\"Out of moves\"", After(log, "show NoMovesPanel"));
			Assert.Contains("Text - Status (0, 2.4) text=\"Game Lost\"", After(log, "show GameOverPanel"));
			string prefs = After(log, "prefs");
			Assert.Contains("looslvl = 1", prefs);
			Assert.Contains("looscou = 1", prefs);
			// No mlc entry is written on a loss.
			Assert.DoesNotContain("mlc", prefs);
			Assert.Contains("[scene] Map", After(log, "click GameOverPanel/Button - Exit"));
		}

		[Fact]
		public void PauseRestartsTheLevelOrLeavesForTheMap()
		{
			// The tap at (0, 2) comes while the pause panel is open.
			string log = Play(1, "", "tap -2.5 -1", "wait 3", "click button - Menu", "wait 1", "show PauseGamePanel", "tap 0 2", "wait 1", "show TopPanel_1",
				"click PauseGamePanel/Button - Restart", "wait 2", "click Button - Play", "wait 4", "show TopPanel_1",
				"click button - Menu", "wait 1", "click PauseGamePanel/Button - Map", "wait 1");
			Assert.Contains("PauseGamePanel/Button - Restart", After(log, "show PauseGamePanel"));
			Assert.Equal("19", Moves(After(log, "show TopPanel_1")));   // no shot while paused
			// The second "click Button - Play" is the one on the restart's start panel; the first
			// is in Play's opening commands.
			Assert.Contains("[scene] GameBbl", After(log, "click Button - Play", 2));
			Assert.Equal("20", Moves(After(log, "show TopPanel_1", 2)));
			// After the restart the moves and the goal are back at 20 and 8.
			Assert.Equal("8", Goal(After(log, "show TopPanel_1", 2)));
			Assert.Contains("[scene] Map", After(log, "click PauseGamePanel/Button - Map"));
		}

		// ---- rules ----

		[Fact]
		public void AShotAimedAtTheSideWallTurnsBackAtIt()
		{
			// Fourteen samples of the trail, taken 0.02 seconds apart after a tap aimed left.
			string[] trace = Enumerable.Range(0, 14).SelectMany(i => new[] { "wait 0.02", "show BallTrail" }).ToArray();
			string log = Play(1, "", new[] { "tap -2.5 -1" }.Concat(trace).ToArray());
			// Only lines that begin with ReferanceHandler/BallTrail are read; x holds the trail's
			// x position for each sample, in order.
			float[] x = Regex.Matches(log, "^ReferanceHandler/BallTrail \\((-?[\\d.]+), ", RegexOptions.Multiline)
				.Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
			// turn is the first sample at the smallest x. That x must lie between -2.77 and -2.5,
			// and the sample must not be the first.
			int turn = System.Array.IndexOf(x, x.Min());
			Assert.InRange(x.Min(), -2.77f, -2.5f);
			Assert.True(turn > 0 && x.Take(turn + 1).Zip(x.Skip(1), (a, b) => b <= a).All(d => d), "left until the wall");
			// From turn onward the x values must not fall, and the last must be more than one unit
			// right of the smallest.
			Assert.True(x.Skip(turn).Zip(x.Skip(turn + 1), (a, b) => b >= a).All(d => d) && x.Last() > x.Min() + 1f, "then right");
		}

		[Fact]
		public void AShotSticksInTheFreeCellNearestWhereItHitAndTwoOfAColourStay()
		{
			// both shots hit the blue at (2.21, 3.32): one from below-right after the wall, one from below-left
			string log = Play(1, "", "tap 2.6 1.9", "wait 3", "tap 1.8 2", "wait 3", "show GridMovement", "show TopPanel_1");
			string board = After(log, "show GridMovement");
			Assert.Contains("BallsParent/NORMAL_BUBBLE(Clone)/MainSprite (2.48, 2.85) sprite=BubblesSprites[0]", board);
			Assert.Contains("BallsParent/NORMAL_BUBBLE(Clone)/MainSprite (1.93, 2.85) sprite=BubblesSprites[0]", board);
			// Two reds side by side match nothing, so the goal stays at its starting 8.
			Assert.Equal("8", Goal(After(log, "show TopPanel_1")));

			// a ball that lands beside level 4's spike shakes its neighbours and the move is counted
			log = Play(4, "\"mlc\":4", "tap 1.93 1.91", "wait 3", "show TopPanel_1");
			// No exception may be logged while the spike's neighbours shake.
			Assert.DoesNotContain("[exception]", log);
			Assert.Equal("19", Moves(After(log, "show TopPanel_1")));
		}

		[Fact]
		public void WhatNoLongerHangsFromTheTopFallsAndAFallingChickenIsRescued()
		{
			// On level 3 the shot at (-1.5, 2) cuts a rescue piece loose. The bare "show" one
			// second later is the second "show" command and catches its parachute.
			string log = Play(3, "\"mlc\":2", "show TopPanel_1", "tap -1.5 2", "wait 1", "show", "wait 3", "show TopPanel_1", "show GridMovement");
			Assert.Equal("3", Goal(After(log, "show TopPanel_1")));
			Assert.Matches("(?m)^rescue_char\\(Clone\\)/char/Parachut ", After(log, "show", 2));
			Assert.Equal("2", Goal(After(log, "show TopPanel_1", 2)));
			string board = After(log, "show GridMovement");
			// The freed piece at (-2.21, 2.38) has left the board, while the one at (0, 2.38)
			// still hangs.
			Assert.DoesNotContain("RESCUE(Clone) (-2.21, 2.38)", board);
			Assert.Contains("RESCUE(Clone) (0, 2.38)", board);
		}

		[Fact]
		public void SuperBallBurnsWhatItCrossesAndBombClearsTwoRings()
		{
			// One bk1 and one bk2 are in stock. The fireball is shot at (0.3, 2) and the bomb at
			// (-1.7, 2).
			string log = Play(1, "\"bk1\":1,\"bk2\":1,\"blockblastboostTUT\":1", "click boostAparent", "wait 1", "tap 0.3 2", "wait 3", "show GridMovement", "show FireballExplode(Clone)",
				"click boostBparent", "wait 1", "tap -1.7 2", "wait 3", "show GridMovement", "show TopPanel_1");
			string burnt = After(log, "show GridMovement");
			// The fireball takes (0.55, 3.32) but spares (0, 3.32) next to it, and no fireball
			// stays on the board.
			Assert.DoesNotContain("NORMAL_BUBBLE(Clone) (0.55, 3.32)", burnt);
			Assert.Contains("NORMAL_BUBBLE(Clone) (0, 3.32)", burnt);
			Assert.DoesNotContain("FIREBALL", burnt);
			Assert.Contains("FireballExplode(Clone) (0.39, 3.58)", After(log, "show FireballExplode(Clone)"));
			// the bomb lands at (-2.21, 3.32): its neighbour (-1.66, 3.32) and the one beyond, (-1.38, 2.85), go
			string bombed = After(log, "show GridMovement", 2);
			Assert.DoesNotContain("NORMAL_BUBBLE(Clone) (-1.66, 3.32)", bombed);
			Assert.DoesNotContain("NORMAL_BUBBLE(Clone) (-1.38, 2.85)", bombed);
			Assert.Contains("NORMAL_BUBBLE(Clone) (0, 3.32)", bombed);
			// After both boosts the goal counter reads 5.
			Assert.Equal("5", Goal(After(log, "show TopPanel_1")));
		}

		[Fact]
		public void TheMoveThatMeetsTheGoalsWinsEvenIfItWasTheLast()
		{
			// With MaxMoves at 2, the second shot is both the last move and the one that meets the
			// goal.
			string log = Play(1, "", "set GameHandler GameHandler.MaxMoves 2", "tap -2.5 -1", "wait 3", "tap -1.38 2", "wait 4", "show NoMovesPanel", "show GameOverPanel/Text - Status");
			// The out-of-moves panel is never active anywhere in the log.
			Assert.Contains("! no active object NoMovesPanel", log);
			Assert.Contains("text=\"Game Won\"", After(log, "show GameOverPanel/Text - Status"));
		}
	}
}
