/*
 * Drives each game through HostRun with text commands and asserts on the log it returns. It checks
 * the map on a fresh save, the route from a level button through the start panel into the game
 * scene, a locked button, dragging the map, and values read back from a PlayerPrefs file written
 * before the run.
 */
using System.IO;
using Xunit;

namespace Tests
{
	// The start: each game opens its level map, and a level button starts the level
	public class MapTests
	{
		[Theory]
		[InlineData("BlockBlast2")]
		[InlineData("MatchThree2")]
		[InlineData("BubbleShooter")]
		public void MapShowsNumberedLevelButtonsLocksCoinsAndLives(string game)
		{
			string log = HostRun.Run(game, HostRun.NewSave(), "show");
			Assert.Contains("[scene] Map", log);
			Assert.Contains("Level 1/Text - Number (-1.3, -3.91) text=\"1\"", log);
			Assert.Contains("Level 1 (-1.3, -3.91) image=Balls[1] [button]", log);
			Assert.Contains("Level 2 (0, -2.34) image=Balls[1] [button, off]", log);
			Assert.Contains("Level 5/Text - Number", log);
			Assert.DoesNotContain("Level 6", log);
			Assert.Contains("Text - Coins (-2.29, 3.85) text=\"20\"", log);
			Assert.Contains("Text - Lives (-2.29, 4.43) text=\"5\"", log);
		}

		[Theory]
		[InlineData("BlockBlast2", "BlockBlast2Game")]
		[InlineData("MatchThree2", "MatchThree2Game")]
		[InlineData("BubbleShooter", "GameBbl")]
		public void LevelButtonOpensStartPanelAndPlayLoadsTheGameScene(string game, string scene)
		{
			string log = HostRun.Run(game, HostRun.NewSave(), "click Level 1", "wait 1", "show StartGamePanel", "click Button - Play", "wait 1");
			Assert.Contains("StartGamePanel/Text - Level (0, 2.6) text=\"Level 1\"", log);
			Assert.Contains("text=\"Top Score : 0\"", log);
			// Only the log after the Play click is searched, so the scene name has to appear after
			// that click and cannot come from the map's own output.
			Assert.Contains(scene, log.Substring(log.IndexOf("> click Button - Play")));
		}

		[Fact]
		public void LockedLevelButtonDoesNothing()
		{
			string log = HostRun.Run("BlockBlast2", HostRun.NewSave(), "click Level 2", "wait 1", "show StartGamePanel");
			Assert.Contains("! Level 2 is not interactable", log);
			Assert.Contains("! no active object StartGamePanel", log);
		}

		[Fact]
		public void DragMovesTheMapAndItStaysWithinItsBounds()
		{
			const string label = "show Canvas/MapParent/MapTile0/Level 1/Text - Number";
			string log = HostRun.Run("BlockBlast2", HostRun.NewSave(), "drag 0 -3 0 -2", "wait 1", label, "drag 0 -3 0 1", "wait 2", label, "drag 0 1 0 -4", "wait 2", label);
			// Splitting on "> show" leaves the drag output before the first show in parts[0], so
			// parts[1] to parts[3] follow the three drags. A drag of 1 moves the label from -3.91
			// to -2.9. The later drags of 4 and -5 move it only 0.99 and -4.24.
			string[] parts = log.Split("> show");
			Assert.Contains("(-1.3, -2.9)", parts[1]);
			Assert.Contains("(-1.3, -1.91)", parts[2]);
			Assert.Contains("(-1.3, -6.15)", parts[3]);
		}

		[Fact]
		public void SavedCoinsLevelsAndStarsShowAfterARestart()
		{
			string save = HostRun.NewSave();
			// The run starts with strted, cur, mlc and lsta1 already saved. The asserts expect 55
			// coins shown, level 2 open but level 3 off, and level 1's Star2 and Star3 on
			// different Star sprites.
			File.WriteAllText(Path.Combine(save, "playerprefs.json"), "{\"ints\":{\"strted\":1,\"cur\":55,\"mlc\":1,\"lsta1\":2}}");
			string log = HostRun.Run("BlockBlast2", save, "show Canvas");
			Assert.Contains("text=\"55\"", log);
			Assert.Contains("Level 1/Star2 (-1.3, -4.22) image=Star[0]", log);
			Assert.Contains("Level 1/Star3 (-1.09, -4.22) image=Star[1]", log);
			Assert.Contains("Level 2 (0, -2.34) image=Balls[1] [button]", log);
			Assert.Contains("Level 3 (1.3, -0.78) image=Balls[1] [button, off]", log);
		}
	}
}
