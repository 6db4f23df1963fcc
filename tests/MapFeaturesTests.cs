/*
 * Runs the map, its events, chests and daily rewards through HostRun on save folders seeded with
 * prefs. Results are read from the printed log: object lines with position, image and state, scene
 * changes, notification lines and the final prefs dump. The rule tests instead call the event
 * classes directly after pointing Engine.PersistentDataPath at an empty folder. Week and Day tie
 * seeded period and day prefs to the current clock. Save builds a save folder, and After and Out
 * cut the log into per-command slices.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Map features and events: daily reward, prizes, count and chest events, hill event map, decorations
	public class MapFeaturesTests
	{
		/// <summary>
		/// Week and Day divide the current Unix seconds by 604800 and 86400 with integer division;
		/// for example, 1209600 s gives Week 2 and Day 14. This keeps seeded period and day prefs
		/// in line with the running game's clock.
		/// </summary>
		static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }
		static long Week { get { return Now / (7 * 86400); } }
		static long Day { get { return Now / 86400; } }

		/// <summary>
		/// The caller's text is pasted straight after the fixed cur entry, so it must be empty or
		/// start with a comma. Save(",\"mlc\":7") writes {"ints":{"strted":1,"cur":20,"mlc":7}}.
		/// The coin checks below build on cur starting at 20.
		/// </summary>
		static string Save(string ints)
		{
			string save = HostRun.NewSave();
			File.WriteAllText(Path.Combine(save, "playerprefs.json"), "{\"ints\":{\"strted\":1,\"cur\":20" + ints + "}}");
			return save;
		}

		/// <summary>
		/// Returns everything from the last echo of the command to the end of the log, later
		/// commands included. Substring throws if the command never ran.
		/// </summary>
		static string After(string log, string command) { return log.Substring(log.LastIndexOf("> " + command)); }

		/// <summary>What the n-th run of exactly this command printed.</summary>
		static string Out(string log, string command, int n = 0)
		{
			// Each part starts with the echoed command line and ends before the next one. n counts
			// from 0, and ElementAt throws when fewer runs matched.
			return log.Split("\n> ").Where(part => part.Split('\n')[0] == command).ElementAt(n);
		}

		// ---- jobs ----

		[Fact]
		public void DailyRewardCardGivesItsPrizeSchedulesTheNextDayAndIsNotOfferedAgain()
		{
			string log = HostRun.Run("BlockBlast2", Save(",\"mlc\":7"), "click DailyPrizeButton", "wait 2", "click Card5", "wait 2", "show PrizePanel",
				"click PrizePanel/Button - OK", "wait 1", "show Canvas/MapUI", "prefs");
			// 86400 s is one day, which is when the next daily prize is due.
			Assert.Contains("ScheduleNotification in 86400 s: \"Puzzle BlockBlast2\" \"Daily Prize is ready, come and claim it\"", log);
			Assert.Matches("PrizePanel/Text - boost2 \\(0, -0.31\\) text=\"(Rainbow Brush|Blasting Hammer|Magic Wand|Missle|Bomb|Disco|5 Coins|10 Coins)\"", After(log, "show PrizePanel"));
			string prefs = After(log, "prefs");
			Assert.Contains("DRLDC = " + Day, prefs);
			// Either one boost pref is 1, or a coin prize has raised cur from 20 to 25 or 30.
			Assert.Matches("(Brush|Hammer|Wand|bpk1|bpk2|bpk3) = 1|cur = (25|30)", prefs);
			Assert.DoesNotContain("DailyPrizeButton", After(log, "show Canvas/MapUI"));
		}

		[Fact]
		public void CountEventAtItsGoalCollectsThreePrizesAndItsButtonGoes()
		{
			// The period pref holds this week, and progress already equals the goal of 10 that the
			// panel shows.
			string save = Save(",\"mlc\":12,\"comLVLPiS\":" + Week + ",\"comLVLProg\":10");
			string log = HostRun.Run("BlockBlast2", save,
				"click CompleteLevelsEventButton", "wait 1", "show CountEventPanel", "wait 0.5", "show Button - Collect/Finger", "click Button - Collect", "wait 1", "show PrizePanel",
				"click PrizePanel/Button - OK", "wait 1", "show Canvas/MapUI", "prefs");
			string panel = Out(log, "show CountEventPanel");
			Assert.Contains("Text - Title (0, 2.81) text=\"Complete Levels Event\"", panel);
			Assert.Contains("text=\" new levels completed 10/10\"", panel);
			Assert.Contains("Button - Collect (0, -2.29) image=Button - Collect [button]", panel);
			// the finger bobs up and down (FingerScript) on the pulsing button (UIAnimation)
			Assert.Contains("Button - Collect/Finger (0.42, -2.5) image=Finger", panel);
			// Read 0.5 s later, the finger has moved from (0.42, -2.5) to (0.43, -2.6).
			Assert.Contains("Button - Collect/Finger (0.43, -2.6) image=Finger", Out(log, "show Button - Collect/Finger"));
			string prizes = After(log, "show PrizePanel");
			Assert.Matches("Text - boost1 .* text=\"(Rainbow Brush|Blasting Hammer|Magic Wand)\"", prizes);
			Assert.Matches("Text - boost2 .* text=\"(Missle|Bomb|Disco)\"", prizes);
			Assert.Matches("Text - boost3 .* text=\"(5|10) Coins\"", prizes);
			Assert.DoesNotContain("CompleteLevelsEventButton", After(log, "show Canvas/MapUI"));
			Assert.Contains("CollectStarsEventButton", After(log, "show Canvas/MapUI"));
			Assert.Contains("comLVLPiW = " + Week, After(log, "prefs"));
			// The coin total is kept to show that the second run on the same save folder leaves it
			// unchanged.
			string cur = Regex.Match(After(log, "prefs"), "cur = \\d+").Value;
			Assert.Matches("cur = (25|30)", cur);

			// the map opened again in the same event week: no button, so no second prize
			log = HostRun.Run("BlockBlast2", save, "wait 1", "show Canvas/MapUI", "click CompleteLevelsEventButton", "prefs");
			Assert.DoesNotContain("CompleteLevelsEventButton", Out(log, "show Canvas/MapUI"));
			Assert.Contains("CollectStarsEventButton", Out(log, "show Canvas/MapUI"));
			// Clicking a missing object makes the host print this line instead of failing the run.
			Assert.Contains("! no active object CompleteLevelsEventButton", log);
			Assert.Contains(cur, After(log, "prefs"));
		}

		[Fact]
		public void WinsAddEventProgressAndTheAvatarFliesOn()
		{
			// Level 2 is played with mlc at 1. Setting ScoreMade to 5000 and calling OnGameWin
			// forces a win without placing any pieces.
			string log = HostRun.Run("BlockBlast2", Save(",\"mlc\":1,\"comLVLPiS\":" + Week + ",\"colSTARPiS\":" + Week),
				"click Level 2", "wait 1", "click Button - Play", "wait 3", "set GameHandler GameHandler.ScoreMade 5000", "call GameHandler GameHandler.OnGameWin",
				"wait 3", "prefs", "click GameOverPanel/Button - Exit", "wait 3", "show LevelAvatar", "click CompleteLevelsEventButton", "wait 1", "show CountEventPanel",
				"click CountEventPanel/Button - Exit", "wait 1", "click CollectStarsEventButton", "wait 1", "show CountEventPanel");
			string prefs = After(log, "prefs");
			Assert.Contains("mlc = 2", prefs);
			// One win adds 1 to the levels event and 3 to both star counters.
			Assert.Contains("comLVLProg = 1", prefs);
			Assert.Contains("colSTARProg = 3", prefs);
			Assert.Contains("colSTARchestProg = 3", prefs);
			Assert.Contains("Canvas/MapParent/LevelAvatar (1.3, -0.78)", After(log, "show LevelAvatar"));
			Assert.Contains("text=\" new levels completed 1/10\"", Out(log, "show CountEventPanel"));
			Assert.Contains("text=\" new stars collected 3/30\"", Out(log, "show CountEventPanel", 1));
			// At 3 of 30, the collect button is shown switched off.
			Assert.Contains("Button - Collect (0, -2.29) image=Button - Collect [button, off]", Out(log, "show CountEventPanel", 1));
		}

		[Fact]
		public void LevelChestOpensInChestCollectPanelAndGivesItsPrizes()
		{
			// With mlc at 30, the first level chest is ready.
			string log = HostRun.Run("BlockBlast2", Save(",\"mlc\":30"), "click LevelChestButton", "wait 1", "show ChestCollectPanel", "click Button - Open",
				"wait 2", "show PrizePanel", "click PrizePanel/Button - OK", "wait 1", "show LevelChestButton", "prefs", "click LevelChestButton", "wait 1", "show ChestCollectPanel");
			Assert.Contains("ChestCollectPanel/ChestParent/Chest (0, -0) image=Chest", Out(log, "show ChestCollectPanel"));
			string prizes = After(log, "show PrizePanel");
			Assert.Matches("Text - boost1 .* text=\"(Rainbow Brush|Blasting Hammer|Magic Wand)\"", prizes);
			Assert.Matches("Text - boost3 .* text=\"(5|10) Coins\"", prizes);
			Assert.Contains("LevelChestButton/Chest (-2.29, -4.32) image=Chest", After(log, "show LevelChestButton"));
			// After the collect, the chest counter pref reads 1.
			Assert.Contains("comLVLchestcProg = 1", After(log, "prefs"));
			// the next chest waits for level 60
			Assert.Contains("! no active object ChestCollectPanel", Out(log, "show ChestCollectPanel", 1));
		}

		[Fact]
		public void StartWithBoostProgressStartsTheLevelWithItsBoosts()
		{
			string[] commands = { "click Level 3", "wait 1", "click Button - Play", "wait 4", "show BoardParent" };
			// The two saves differ only in the stWB period and progress prefs. With those prefs,
			// each boost piece appears exactly once more on the board.
			string with = HostRun.Run("BlockBlast2", Save(",\"mlc\":2,\"stWBPiS\":" + Week + ",\"stWBProg\":3"), commands);
			string without = HostRun.Run("BlockBlast2", Save(",\"mlc\":2"), commands);
			// count matches board children by their cloned-prefab prefix at the start of a log
			// line.
			Func<string, string, int> count = (log, what) => Regex.Matches(log, "^BoardCanvas/BoardParent/" + what + "\\(Clone\\) ", RegexOptions.Multiline).Count;
			Assert.Equal(count(without, "Missle") + 1, count(with, "Missle"));
			Assert.Equal(count(without, "Bomb") + 1, count(with, "Bomb"));
			Assert.Equal(count(without, "ColorDestroy") + 1, count(with, "ColorDestroy"));
		}

		[Fact]
		public void HillEventMapPlaysItsLevelsWithHeartsAndTurnsStarsIntoCoins()
		{
			string log = HostRun.Run("BlockBlast2", Save(""), "click HillEventButton", "wait 1", "show", "click InstructionsPanel/Button - Exit", "wait 1",
				"click Level 1", "wait 1", "show StartGamePanel", "click Button - Play", "wait 3", "show Text - Moves", "prefs",
				"set GameHandler GameHandler.ScoreMade 5000", "call GameHandler GameHandler.OnGameWin", "wait 3", "click Button - NextReplay", "wait 6", "show HillUI",
				"click Button - BackToMap", "wait 1", "prefs");
			Assert.Contains("[scene] HillEventMap", log);
			string map = Out(log, "show");
			// The hill map has 15 level buttons, and only the first is active at the start.
			Assert.Equal(15, Regex.Matches(map, @"^Canvas/MapParent/Level \d+ ", RegexOptions.Multiline).Count);
			Assert.Contains("Canvas/MapParent/Level 1 (-1.3, -4.17) image=EventLevelButton [button]", map);
			Assert.Contains("Canvas/MapParent/Level 2 (0, -3.57) image=EventLevelButton [button, off]", map);
			Assert.Matches("Text - Time .* text=\"End in \\d", map);
			Assert.Contains("InstructionsPanel/Button - NeverShow", map);
			Assert.Contains("StartGamePanel/Text - Level (0, 2.6) text=\"Level 1\"", After(log, "show StartGamePanel"));
			Assert.Contains("[scene] BlockBlast2Game", log);
			// Hill levels start with 14 moves, compared with 20 in the normal mode.
			Assert.Contains("text=\"14\"", After(log, "show Text - Moves"));
			Assert.Contains("zls = ", After(log, "show Text - Moves"));
			string hill = After(log, "show HillUI");
			// The win's 3 coins show as collected on the hill screen and in HillEventCLC. The
			// level result and progress go to lstahe1 and mlche rather than the normal keys.
			Assert.Contains("Text - CollectedCoins (0, 4.17) text=\"Collected 3 Coins\"", hill);
			Assert.Contains("Chest/item3 (0.31, 0.31) image=Coin", hill);
			string prefs = After(log, "prefs");
			Assert.Contains("HillEventCLC = 3", prefs);
			Assert.Contains("lstahe1 = 3", prefs);
			Assert.Contains("mlche = 1", prefs);
			// The leading newline anchors the match to a key that is exactly mlc, so the check
			// confirms the normal map's progress was not written.
			Assert.DoesNotContain("\nmlc = ", prefs);
			Assert.Contains("[scene] Map", After(log, "click Button - BackToMap"));
		}

		[Fact]
		public void HillEventWonPaysTheCollectedCoinsAndReturnsToTheMap()
		{
			// mlche at 15 matches the map's 15 levels, with 9 coins collected in the current
			// period.
			string log = HostRun.Run("BlockBlast2", Save(",\"mlche\":15,\"HillEventPiL\":" + Week + ",\"HillEventCLC\":9"), "click HillEventButton", "wait 1",
				"show WinEventPanel", "prefs", "click Button - Collect", "wait 1", "click HillEventButton", "wait 1", "key Escape", "wait 1",
				"click Level 1", "wait 1", "click Button - Play", "wait 2", "show Text - Moves");
			Assert.Contains("WinEventPanel/Text - Prize2 (0, -0.1) text=\"9 Coins\"", After(log, "show WinEventPanel"));
			// cur rises from 20 to 29 by the 9 collected coins, and the win is recorded for this
			// week.
			Assert.Contains("cur = 29", After(log, "prefs"));
			Assert.Contains("HillEventPiW = " + Week, After(log, "prefs"));
			Assert.Contains("[scene] Map", Out(log, "click Button - Collect"));
			// Escape on the hill map also returns to the normal map.
			Assert.Contains("[scene] Map", Out(log, "key Escape"));
			// back in the normal mode: level 1 has its full 20 moves
			Assert.Contains("text=\"20\"", After(log, "show Text - Moves"));
		}

		[Fact]
		public void MapMenuLinksAndRateUs()
		{
			string log = HostRun.Run("BlockBlast2", Save(",\"mlc\":10"), "click Button - Menu", "wait 1", "click Button - leaderboard", "click Button - achievements",
				"click MapMenuPanel/Button - Exit", "wait 1", "click Button - Privacy", "click DailyPrizeButton", "wait 2", "click DailyRewardPanel/Button - Exit", "wait 2",
				"show RateUsPanel", "click Button - Rate", "wait 1", "prefs");
			// Without sign-in, the leaderboard and achievements calls log that the player is not
			// signed in.
			Assert.Contains("[GPGS] ShowLeaderboard: not signed in", log);
			Assert.Contains("[GPGS] ShowAchivmentsUI: not signed in", log);
			Assert.Contains("OpenURL: https://appdata.example/privacy/doc.html", log);
			Assert.Contains("RateUsPanel/Finger", After(log, "show RateUsPanel"));
			Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.blockblast2", After(log, "click Button - Rate"));
			// After the rate button is pressed, the prefs hold urgm = 1.
			Assert.Contains("urgm = 1", After(log, "prefs"));
		}

		[Fact]
		public void MapDecorationsRunAndTheSmallMapComponentsWork()
		{
			// Each show before and after a one-second wait samples the decorations, so a moving
			// part shows two different positions.
			string log = HostRun.Run("BlockBlast2", Save(""), "show MapTile0/map_objects_parent", "wait 1", "show MapTile0/map_objects_parent",
				"call MapTile0/map_objects_parent/bird Animation.get_CurrentState", "show CubeIcons", "call IconCreator IconCreator.GetIcon", "show Canvas/MapUI",
				"show PiggyBankLevelButton", "click HillEventButton", "wait 1", "set ScrollOneMap ScrollOneMap.enabled false", "wait 0.1",
				"call ScrollOneMap ScrollOneMap.get_enabled", "show hill_map");
			string before = Out(log, "show MapTile0/map_objects_parent"), after = Out(log, "show MapTile0/map_objects_parent", 1);
			// SpinAnimation turns the windmill 90 degrees a second, FloatingCloud drifts, PlayAnimation plays its clips
			Assert.Contains("map_objects_parent/windmill/windmill_sail (1.82, 3.13)", before);
			Assert.Contains("map_objects_parent/windmill/windmill_sail (1.3, 2.6)", after);
			// The cloud is found by its fixed y of 4.43. Its x is 0 at first and has changed a
			// second later.
			string cloud1 = Regex.Match(before, @"map_objects_parent/cloud \(([-\d.]+), 4.43\)").Groups[1].Value;
			string cloud2 = Regex.Match(after, @"map_objects_parent/cloud \(([-\d.]+), 4.43\)").Groups[1].Value;
			Assert.Equal("0", cloud1);
			Assert.NotEqual("0", cloud2);
			Assert.Contains("= bird_flap", log);
			// CubeIconSet gives each cube its front, IconCreator picks icons 1..10
			Assert.Contains("CubeIcons/Cube2/map_graphic (1.82, -4.48) image=front_blue", log);
			// The call's result is printed after "= " and must be a whole number from 1 to 10.
			Assert.Matches("= ([1-9]|10)\n", After(log, "call IconCreator"));
			// MapUIPositioner stacks the shown top-right buttons down from its anchor
			string ui = After(log, "show Canvas/MapUI");
			// Shown buttons at x 2.29 step down from 4.68 through 4.32 to 3.64. The chest button
			// sits apart at the bottom left.
			Assert.Contains("Canvas/MapUI/Button - Menu (2.29, 4.68)", ui);
			Assert.Contains("Canvas/MapUI/CompleteLevelsEventButton (2.29, 4.32)", ui);
			Assert.Contains("Canvas/MapUI/CollectStarsEventButton (2.29, 3.64)", ui);
			Assert.Contains("Canvas/MapUI/LevelChestButton (-2.29, -4.32)", ui);
			// the piggy bank button sits on level 45's place
			Assert.Contains("Canvas/MapParent/PiggyBankLevelButton (1.3, 69.22)", log);
			// KeepEnabled keeps the hill map's dragging on; BackgroundSizeByScreen makes the background cover the screen
			Assert.Contains("= True", After(log, "call ScrollOneMap"));
			Assert.Contains("Canvas/MapParent/hill_map (0, 0.21)", log);
		}

		// ---- rules ----

		[Fact]
		public void EventsResetOnANewEventId()
		{
			// Both events are seeded one week back, so opening them starts a new period: progress
			// drops to 0, the period moves to this week, and the item id moves from 0 to 1, shown
			// as Bomb with a goal of 50.
			string log = HostRun.Run("BlockBlast2", Save(",\"mlc\":12,\"comLVLPiS\":" + (Week - 1) + ",\"comLVLProg\":7,\"colITEMPiS\":" + (Week - 1) + ",\"colITEMIID\":0,\"colITEMProg\":20"),
				"click CompleteLevelsEventButton", "wait 1", "show CountEventPanel", "click CountEventPanel/Button - Exit", "wait 1",
				"click CollectItemsEventButton", "wait 1", "show CountEventPanel", "prefs");
			Assert.Contains("text=\" new levels completed 0/10\"", Out(log, "show CountEventPanel"));
			Assert.Contains("text=\"Collect Bomb Event\"", Out(log, "show CountEventPanel", 1));
			Assert.Contains("text=\" new Bomb collected 0/50 in new levels\"", Out(log, "show CountEventPanel", 1));
			string prefs = After(log, "prefs");
			Assert.Contains("comLVLPiS = " + Week, prefs);
			Assert.Contains("comLVLProg = 0", prefs);
			Assert.Contains("colITEMIID = 1", prefs);
			Assert.Contains("colITEMProg = 0", prefs);
		}

		[Fact]
		public void EventProgressCounting()
		{
			// Runs in-process with prefs in a fresh folder, so the counters start from nothing.
			// Every event below reads the same prefs.
			Engine.PersistentDataPath = HostRun.NewSave();
			// The mlc pref moves from 1 to 3 between four AddProgress calls, and the levels event
			// ends at a progress of 1.
			PlayerPrefs.SetInt("mlc", 1);
			EventCompleteLevels.AddProgress(1);
			PlayerPrefs.SetInt("mlc", 3);
			EventCompleteLevels.AddProgress(1);
			EventCompleteLevels.AddProgress(3);
			EventCompleteLevels.AddProgress(3);
			Assert.Equal(1, EventCompleteLevels.GetProgress());

			// Star progress sums its arguments: 0 + 2 + 3 = 5.
			EventCollectStars.AddProgress(0);
			EventCollectStars.AddProgress(2);
			EventCollectStars.AddProgress(3);
			Assert.Equal(5, EventCollectStars.GetProgress());

			PlayerPrefs.SetInt("colITEMIID", 2);
			// With colITEMIID at 2, only one of these two calls is counted.
			EventCollectItems.AddProgress(1);
			EventCollectItems.AddProgress(2);
			Assert.Equal(1, EventCollectItems.GetProgress());

			// After adding 38, the button text reads 39/40 and the chest stays locked. Two more
			// stars make it collectable.
			EventChestStars.AddProgress(38);
			Assert.Equal("Collect 39/40\nStars", EventChestStars.GetProgressButtonString(1));
			Assert.False(EventChestStars.CanBeCollected());
			EventChestStars.AddProgress(2);
			Assert.True(EventChestStars.CanBeCollected());

			// mlc is 3 here, short of the first chest at level 30. Once mlc is 30 the chest can be
			// collected, and recording the collect moves the target to level 60.
			Assert.False(EventChestLevels.CanBeCollected());
			Assert.Equal("Win Level 30", EventChestLevels.GetProgressButtonString());
			PlayerPrefs.SetInt("mlc", 30);
			Assert.True(EventChestLevels.CanBeCollected());
			EventChestLevels.AddCollectedProgress();
			Assert.Equal("Win Level 60", EventChestLevels.GetProgressButtonString());
		}

		[Fact]
		public void DailyRewardGate()
		{
			// shown runs one game on a fresh save and checks whether the map lists the daily prize
			// button.
			Func<string, string, bool> shown = (game, ints) => HostRun.Run(game, Save(ints), "show Canvas/MapUI").Contains("Canvas/MapUI/DailyPrizeButton");
			// The button is shown with mlc 7 and the last claim yesterday. It is hidden at mlc 6,
			// after a claim today, or in the BubbleShooter game.
			Assert.True(shown("BlockBlast2", ",\"mlc\":7,\"DRLDC\":" + (Day - 1)));
			Assert.False(shown("BlockBlast2", ",\"mlc\":6"));
			Assert.False(shown("BlockBlast2", ",\"mlc\":7,\"DRLDC\":" + Day));
			Assert.False(shown("BubbleShooter", ",\"mlc\":7"));
		}

		[Fact]
		public void LevelChestButtonStaysFreeWhenThereIsNoPrize()
		{
			// A bare button with a Chest child is built by hand. mlc 29 is one short of the first
			// level chest, so the click finds no prize.
			Engine.PersistentDataPath = HostRun.NewSave();
			PlayerPrefs.SetInt("mlc", 29);
			GameObject button = new GameObject("LevelChestButton");
			GameObject chest = new GameObject("Chest");
			chest.transform.SetParent(button.transform);
			chest.AddComponent<ChestItemAnim>();
			LevelChestButtonAnim anim = button.AddComponent<LevelChestButtonAnim>();
			anim.OnClick();
			// isAnimating is read by reflection. If the field is renamed, GetField returns null
			// and GetValue throws.
			bool locked = (bool)typeof(LevelChestButtonAnim).GetField("isAnimating", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(anim);
			// The button is destroyed before the assert, so a failure leaves no object behind.
			UnityEngine.Object.DestroyImmediate(button);
			Assert.False(locked);
		}
	}
}
