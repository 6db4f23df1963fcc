/*
 * Drives each editor tool in its own host process. A test builds a fresh save folder, and a data
 * copy for tools that write game data. It pipes a list of console commands to the host and then
 * checks the returned log and the files the run left behind. The host echoes each command as ">
 * command" before that command's output, and the helpers at the end rely on this. They cut the log
 * into one command's output, or into sorted lines, so runs can be compared.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	// Editor tools: level builders, random levels, bots, board states, configs, map and level batch
	// tools. The sample project folder tests/ToolsData/project is copied to <save>/project (the default
	// SaveAndReadFromFile.GetRootProjectPath), and a game's data to a copy given with --data where a tool writes it.
	public class ToolsTests
	{
		// ---- the jobs ----

		[Fact]
		public void BlockBlastBuilderSelectsCellsSetsItemsAndGoesToALevelAndBack()
		{
			// Level 7 is made from a copy of BlockBlast2's level 2 in the save's server/levels
			// folder, and 7 is the number typed into LevelInputField before GetLevel.
			string save = NewSave(false);
			Directory.CreateDirectory(Path.Combine(save, "server", "levels"));
			File.Copy(Path.Combine(HostRun.RepoRoot, "Assets", "BlockBlast2", "Resources", "Json", "2.txt"), Path.Combine(save, "server", "levels", "7.txt"));
			string log = Run("BlockBlast2", save, null, "scene BloackBlastLevelBuilder", "drag -2.2 -0.2 -0.8 0.7", "wait 0.1", "key LeftShift down",
				"click Cell 8,8", "drag 0.8 3.8 1.8 4.2", "wait 0.1", "key LeftShift up", "click Item 10002", "click Item 10", "click Item 1081",
				"show Board", "click Cell 4,4", "show Board", "set LevelInputField InputField.text 7", "click Button - GetLevel", "wait 1",
				"call GameHandler GameHandler.BackToEditor", "wait 0.1", "show LevelInputField");
			// Six cells of rows 0 and 1 are expected from the first drag; with shift held, the
			// click and the second drag add three cells of row 8 instead of replacing the
			// selection.
			string[] cells = { "0,0", "1,0", "2,0", "0,1", "1,1", "2,1", "6,8", "7,8", "8,8" };
			string first = Block(log, "show Board");
			// Counting "/Selected " lines makes sure no extra cell was picked up, which Contains
			// alone would not catch.
			Assert.Equal(cells.Length, Count(first, "/Selected "));
			foreach (string c in cells)
				Assert.Contains("Cell " + c + "/back (", first);
			// Each item click lands on its own layer of the selected cells, as the main, front and
			// back checks on Cell 8,8 show.
			Assert.Contains("Cell 8,8/main (2, 4) image=Item 10002", first);
			Assert.Contains("Cell 8,8/front (2, 4) image=Item 10", first);
			Assert.Contains("Cell 8,8/back (2, 4) image=Item 1081", first);
			Assert.Contains("Cell 3,0/main (-0.5, 0) image=EditorEmpty", first);
			// Piece 2 of the split is everything after the second show Board, so the click on 4,4
			// without shift must leave exactly one selected cell.
			string second = log.Split("> show Board")[2];
			Assert.Equal(1, Count(second, "/Selected "));
			Assert.Contains("Cell 4,4/Selected", second);
			// From GetLevel on, the game scene must start level 7, and the builder scene returns
			// only after BackToEditor, with the typed 7 still in its field.
			string after = log.Substring(log.IndexOf("> click Button - GetLevel"));
			Assert.Contains("[scene] BlockBlast2Game", after);
			Assert.Contains("analytics: level started 7", after);
			Assert.Contains("[scene] BloackBlastLevelBuilder", after.Substring(after.IndexOf("BackToEditor")));
			Assert.Contains("input=\"7\"", Block(log, "show LevelInputField"));
		}

		[Fact]
		public void BubbleBuilderSavesLoadsAndSendsLevelsToFilesAndTheWeb()
		{
			string save = NewSave(false);
			// A Random comes before each Load and GetLevelWeb, so a restored board can't be
			// mistaken for one left on screen.
			string log = Run("BubbleShooter", save, null, "scene BubbleShooterLevelBuilder", "wait 1.2", "click Cell 1,1", "key LeftShift down",
				"click Cell 2,1", "key LeftShift up", "click Item 2", "click Item 50", "show Cell 2,1", "click Button - Save", "show MessegeParent",
				"click Button - Random", "click Button - Save", "click Button - SaveLevelWeb", "wait 0.5", "show ErrorParent",
				"click Button - Random", "click Button - Load", "show BallsParent", "click Button - Random", "click Button - GetLevelWeb", "wait 0.5",
				"show BallsParent");
			Assert.Contains("Cell 2,1/main (-1.53, 4.25) image=Item 2", log);
			Assert.Contains("Cell 2,1/front (-1.53, 4.25) image=Item 50", log);
			// The hand-made board fails the save check with this message, so the level file is
			// read from a save made after Random.
			Assert.Contains("text=\"object error - must be atleast 3 chickens in board - they are the goal of the level\"", Block(log, "show MessegeParent"));
			string file = File.ReadAllText(Path.Combine(save, "project", "bubbleshooternew", "random_levels", "1.txt"));
			// SaveLevelWeb must put exactly the text of the file save under the save's
			// server/levels folder.
			Assert.Equal(file, File.ReadAllText(Path.Combine(save, "server", "levels", "1.txt")));
			Assert.Contains("\"objs\":{\"0\":{\"type\":\"50\",\"count\":\"0\"}", file);
			Assert.Contains("text=\"succsses\"", Block(log, "show ErrorParent"));
			// Load and GetLevelWeb must draw the same balls, and after a Random this shows both
			// brought back the saved board.
			string[] loaded = Board(Block(log, "show BallsParent"));
			Assert.Equal(loaded, Board(log.Substring(log.IndexOf("> click Button - GetLevelWeb"))));
			var board = SimpleJSON.JSON.Parse(file)["board"];
			// Every board entry whose M value isn't "0" must appear as one drawn ball, which ties
			// the file to the builder's display.
			Assert.Equal(Enumerable.Range(0, board.Count).Count(i => board[i]["M"].Value != "0"), loaded.Length);
		}

		[Fact]
		public void RandomLevelsAreValidAndTheGeneratorWalksItsRecipesToTheEnd()
		{
			string save = NewSave(false);
			string log = Run("BubbleShooter", save, null, "scene BubbleShooterLevelBuilder", "wait 1.2", "set LevelInputField InputField.text 0",
				"click Button - RandomNext", "click Button - RandomSaveAndNext", "click Button - RandomSaveAndNext", "show MessegeParent",
				"show LevelInputField", "set LevelInputField InputField.text 312", "click Button - RandomNext", "click Button - RandomNext",
				"show LevelInputField");
			string levels = Path.Combine(save, "project", "bubbleshooternew", "random_levels");
			// Starting from 0, RandomNext moves to 1, and each RandomSaveAndNext saves the current
			// number and then moves on, so files 1 and 2 are written and the field ends at 3.
			Assert.Equal(new[] { "1.txt", "2.txt" }, Directory.GetFiles(levels).Select(Path.GetFileName).OrderBy(n => n));
			// No message panel is active, so no validation message was raised for these levels.
			Assert.Contains("! no active object MessegeParent", log);
			Assert.Contains("input=\"3\"", Block(log, "show LevelInputField"));
			// Starting from 312, the first RandomNext still finds a recipe and the second reaches
			// the end: "list is over" appears once, right after the second click, yet the field
			// still reads 314.
			string end = log.Substring(log.IndexOf("InputField.text 312"));
			Assert.Equal(1, Count(end, "list is over"));
			// Removing "\r" lets the multi-line check pass with Windows line ends.
			Assert.Contains("> click Button - RandomNext\n> click Button - RandomNext\nlist is over", end.Replace("\r", ""));
			Assert.DoesNotContain("[exception]", log);
			Assert.Contains("input=\"314\"", end);
		}

		// The first level of a copy of the bot's folder can't be won (1 move, 60 cubes): it is played at each colour
		// count in turn, then the next level at the most.
		[Theory]
		[InlineData("BlockBlast2", "JsonToyBlastTwo/d/", "JsonToyBlastTwo/d/_d/", "5 4 3", "true")]
		[InlineData("MatchThree2", "JsonMatchThreeTwo/", "bot_data/a/", "6 5 4", "false")]
		public void BotPlaysEachLevelOfItsFolderWritesItsResultAndEnds(string game, string levels, string results, string colors, string onlyLogic)
		{
			string save = NewSave(false), data = DataCopy(game);
			// The edited level is 1 for BlockBlast2 and 6 for MatchThree2, the level the asserts
			// expect the bot to start with.
			int first = game == "BlockBlast2" ? 1 : 6;
			string level = Path.Combine(data, levels, first + ".txt");
			// Two regex passes set every quoted moves value to 1 and every quoted count to 60 in
			// that file of the data copy, leaving the rest of the JSON unchanged.
			File.WriteAllText(level, Regex.Replace(Regex.Replace(File.ReadAllText(level), "\"moves\":\"\\d+\"", "\"moves\":\"1\""), "\"count\":\"\\d+\"", "\"count\":\"60\""));
			string bot = game + "Bot";
			// Ten 20-second waits give the bot up to 200 seconds of play before input ends, within
			// Run's 300-second limit for the whole process.
			string[] run = new[] { "scene " + game + "Game", "set " + bot + " " + bot + ".enabled true", "call " + bot + " " + bot + ".StartBot " + onlyLogic }
				.Concat(Enumerable.Repeat("wait 20", 10)).ToArray();
			string log = Run(game, save, data, run);
			string dir = Path.Combine(save, "project", results);
			string[] counts = colors.Split(' ');
			int at = 0;
			foreach (string c in counts)
			{
				// Each search starts at the previous hit, so the colour counts must appear in the
				// listed order, for example 5, then 4, then 3. Each must show zero wins and leave
				// a <level>_<colours>.txt result file.
				at = log.IndexOf("Level " + first + " | colors : " + c + " | wins : 0 |", at);
				Assert.True(at >= 0, "level " + first + " not played at " + c + " colours in turn");
				Assert.True(File.Exists(Path.Combine(dir, first + "_" + c + ".txt")), "no result for " + c + " colours");
			}
			// The next level must appear after the last of those plays, at the list's first count,
			// with a result file of its own.
			Assert.True(log.IndexOf("Level " + (first + 1) + " | colors : " + counts[0] + " | wins : ", at) > at);
			Assert.True(File.Exists(Path.Combine(dir, (first + 1) + "_" + counts[0] + ".txt")), "no result for level " + (first + 1));
			Assert.Contains("[error] no more levels 461", log);
			Assert.DoesNotContain("[exception]", log);
		}

		[Theory]
		[InlineData("BlockBlast2", "tap 0 0.35")]
		[InlineData("MatchThree2", "drag 0 -1.46 0 -2.06")]
		public void BoardStateSavedUnderAKeyComesBackAfterAMove(string game, string move)
		{
			const string target = "GameState GameState";
			// NewSave(true) writes a started player, and the session then plays level 1 before any
			// state keys are set.
			string log = Run(game, NewSave(true), null, "click Level 1", "wait 1", "click Button - Play", "wait 4", "set " + target + ".TEST_KEY a",
				"set " + target + ".TEST_SAVE true", "wait 0.1", "show BoardParent", "show Text - Moves", move, "wait 4", "show Text - Moves",
				"set " + target + ".TEST_LOAD true", "wait 0.5", "show BoardParent", "show Text - Moves", "set " + target + ".TEST_KEY b",
				"set " + target + ".TEST_LOAD true", "wait 0.1");
			// Piece 1 is the moves text just after saving (20), piece 2 after the move (19), and
			// piece 3 after loading key a (20 again).
			string[] moves = log.Split("> show Text - Moves");
			Assert.Contains("text=\"20\"", moves[1]);
			Assert.Contains("text=\"19\"", moves[2]);
			Assert.Contains("text=\"20\"", moves[3]);
			string[] boards = log.Split("> show BoardParent");
			// Each board show is cut at the next command echo and its lines are sorted, so the
			// restored board must match the saved one line for line, whatever the print order.
			Assert.Equal(Lines(boards[1].Split("\n> ")[0]), Lines(boards[2].Split("\n> ")[0]));
			// Key b was never saved, so loading it must fail with this error rather than change
			// the board.
			Assert.Contains("[error] cannot load state, key : b doesnt exist", log);
		}

		[Theory]
		[InlineData("BlockBlast2", "BlockBlastTwoGameConfig", "{\"cdagi\":\"2\"}", "ColorDestroyArmGraphicID", "BlockBlast2/Textures/color_arm.png")]
		[InlineData("MatchThree2", "MathThreeTwoGameConfig", "{\"bt\":\"1\",\"br\":\"3\"}", "BorderType", "MatchThree2/Textures/border.png")]
		[InlineData("BubbleShooter", "BubbleShooterGameConfig", "{}", null, null)]
		public void ConfigLoadsTheProjectsFileReadsItSavesItAndCopiesItsArt(string game, string config, string saved, string field, string art)
		{
			string save = NewSave(false);
			string data = DataCopy(game);
			// The art's folder is made in the data copy so that ReplaceAssetsConfig has a place to
			// copy the file into.
			if (art != null) Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(data, art)));
			string c = "GameConfig " + config + ".";
			// ProjectId selects <id>game_config.txt in ProjectsData. Project 1's file is loaded
			// and set up into the game's Resources, project 2 gets a new file from SaveConfig, and
			// project 9 has none.
			string log = Run(game, save, data, "scene Tools", "set Managers ProjectSelector.ProjectId 1", "call " + c + "LoadConfig",
				"call " + c + "SetUpConfig", "set Managers ProjectSelector.ProjectId 2", "call " + c + "SaveConfig", "call " + c + "ReplaceAssetsConfig",
				"set Managers ProjectSelector.ProjectId 9", "call " + c + "LoadConfig");
			string projectData = Path.Combine(save, "project", "ProjectsData");
			Assert.Equal(File.ReadAllText(Path.Combine(projectData, "1game_config.txt")), File.ReadAllText(Path.Combine(data, "Resources", "game_config.txt")));
			// The saved text holds the config under short keys, as given in each case's data; for
			// BubbleShooter it is an empty object.
			Assert.Equal(saved, File.ReadAllText(Path.Combine(projectData, "2game_config.txt")));
			Assert.Contains("creating new file: 2game_config.txt", log);
			// The missing file only yields the .NET file-not-found message with its full path,
			// while Run still requires exit code 0.
			Assert.Contains("Could not find file '" + Path.Combine(projectData, "9game_config.txt") + "'.", log);
			if (art != null) Assert.True(File.Exists(Path.Combine(data, art)));
		}

		[Fact]
		public void MapCreatorLoadsAProjectMapIntoResourcesSavesItBackAndNamesAnUnknownId()
		{
			string save = NewSave(false);
			string data = DataCopy("BlockBlast2");
			string log = Run("BlockBlast2", save, data, "scene Tools", "call LevelsMapCreator LevelsMapCreator.Load", "wait 0.1",
				"show Parent - Map/1/map_objects", "set LevelsMapCreator LevelsMapCreator.MapID 2", "call LevelsMapCreator LevelsMapCreator.Save",
				"call LevelsMapCreator LevelsMapCreator.Load 3");
			string project = Path.Combine(save, "project", "levels_map_data");
			// Only the loaded map's objects are built under Parent - Map: windmill appears and
			// cloud doesn't, and the saved sprite folder matches this set.
			Assert.Contains("Canvas/Parent - Map/1/map_objects/windmill/windmill_sail", log);
			Assert.DoesNotContain("map_objects/cloud", log);
			Assert.True(File.Exists(Path.Combine(project, "2", "objects_sprites_in_maps", "windmill.png")));
			Assert.False(File.Exists(Path.Combine(project, "2", "objects_sprites_in_maps", "cloud.png")));
			// The saved json nests objects by map id and then by index; these values are checked
			// as they come from the sample project's map.
			var saved = SimpleJSON.JSON.Parse(File.ReadAllText(Path.Combine(project, "2", "json.txt")));
			Assert.Equal("bird", saved["1"]["map_objects"]["1"]["sprite_name"].Value);
			Assert.Equal("PlayAnimation", saved["1"]["map_objects"]["1"]["custom_scripts"]["0"]["script_type_name"].Value);
			Assert.Equal("-450", saved["1"]["Pos"]["2"]["y"].Value);
			Assert.Contains("[error] levels map with id 3 doesnt exist", log);
			// By the end, no files remain anywhere under Resources/MapAssets of the data copy.
			Assert.Empty(Directory.GetFiles(Path.Combine(data, "Resources", "MapAssets"), "*", SearchOption.AllDirectories));
		}

		[Fact]
		public void LevelPassesBindRateSortAndEncodeTheLevelFiles()
		{
			string save = NewSave(false);
			string blast = Path.Combine(save, "project", "JsonToyBlastTwo");
			Directory.CreateDirectory(Path.Combine(blast, "nowin", "sorted"));
			// A prepared no-win level with 40 moves, 900 score and 3 colours, for the last DELETE
			// pass to rework.
			File.WriteAllText(Path.Combine(blast, "nowin", "sorted", "6.txt"), "{\"rules\":{\"moves\":\"40\",\"score\":\"900\",\"colors\":\"3\"}}");
			// The DELETE passes run in this order on the same JsonToyBlastTwo files. Each
			// LevelSort step is triggered by setting its flag to true, followed by a short wait.
			string log = Run("BlockBlast2", save, null, "scene Tools", "call DELETE DELETE.bindLevels", "call DELETE DELETE.setzerocolors",
				"call DELETE DELETE.setwincolorandmoves", "call DELETE DELETE.handleNoWin", "call DELETE DELETE.nowinmovesscore",
				"set LevelSort LevelSort.CreateMetaFromLevelSet1 true", "wait 0.1", "set LevelSort LevelSort.SortMetaToFoldersById true", "wait 0.1");
			var bound = SimpleJSON.JSON.Parse(File.ReadAllText(Path.Combine(blast, "binded", "1.txt")));
			Assert.Equal("2", bound["aj3"]["wins"].Value);
			Assert.Equal("6", bound["objs"]["0"]["count"].Value);
			Assert.True(File.Exists(Path.Combine(blast, "binded", "2.txt")));
			var rated = SimpleJSON.JSON.Parse(File.ReadAllText(Path.Combine(blast, "binded", "6.txt")))["rules"];
			Assert.Equal(new[] { "15", "2700", "4" }, new[] { rated["moves"].Value, rated["score"].Value, rated["colors"].Value });
			// handleNoWin must name levels 2 and 7, in that order, and then give their count.
			Assert.Contains("no win 2\nno win 7\nno win count 2", log.Replace("\r", ""));
			// TrimEnd removes the closing braces of binded 7.txt, so nowin/sorted/2.txt must begin
			// with the same JSON and may add fields after it.
			Assert.StartsWith(File.ReadAllText(Path.Combine(blast, "binded", "7.txt")).TrimEnd('}'), File.ReadAllText(Path.Combine(blast, "nowin", "sorted", "2.txt")));
			var noWin = SimpleJSON.JSON.Parse(File.ReadAllText(Path.Combine(blast, "nowin", "sorted", "6.txt")))["rules"];
			// The prepared level goes from 40 moves and 900 score to 45 and 2000, and keeps its 3
			// colours.
			Assert.Equal(new[] { "45", "2000", "3" }, new[] { noWin["moves"].Value, noWin["score"].Value, noWin["colors"].Value });
			string match = Path.Combine(save, "project", "JsonMatchThreeTwo", "1");
			Assert.Equal("2,7,10", File.ReadAllText(Path.Combine(match, "meta_unsorted", "2.txt")));
			string[] sorted = Enumerable.Range(1, 3).Select(i => File.ReadAllText(Path.Combine(match, "levels_sorted", i + ".txt"))).ToArray();
			string Source(int n) { return File.ReadAllText(Path.Combine(save, "project", "JsonMatchThreeTwo", n + ".txt")); }
			// levels_sorted files 1 to 3 must be exact copies of source levels 4, 1 and 2, in that
			// order.
			Assert.Equal(new[] { Source(4), Source(1), Source(2) }, sorted);
			Assert.Contains("\"level\":\"9999\",\"colorLimit\":\"4\"", log);
			// With "\r" removed, a line holding only 24 must appear somewhere in the log.
			Assert.Contains("\n24\n", log.Replace("\r", ""));
			Assert.DoesNotContain("[exception]", log);
		}

		// ---- the rules they rest on ----

		[Fact]
		public void BubbleBuilderValidationNamesWhatIsWrong()
		{
			string save = NewSave(false);
			// Each Save follows one change: colour limit 7, then a ball at cell 5,40 under limit
			// 4, then item 7 there, then item 12 and item 50.
			string log = Run("BubbleShooter", save, null, "scene BubbleShooterLevelBuilder", "wait 1.2", "click Button - Random",
				"set ColorsInputField InputField.text 7", "click Button - Save", "show MessegeParent", "set ColorsInputField InputField.text 4",
				"click Cell 5,40", "click Item 3", "click Button - Save", "show MessegeParent", "click Item 7", "click Button - Save",
				"show MessegeParent", "click Item 12", "click Item 50", "click Button - Save", "show MessegeParent");
			// Each MessegeParent show is cut at the next command echo, so messages[i] holds the
			// output of the i-th Save.
			string[] messages = log.Split("> show MessegeParent").Skip(1).Select(s => s.Split("\n> ")[0]).ToArray();
			Assert.Contains("color limit need to be between 4 - 6", messages[0]);
			Assert.Contains("the balls are seperated and not all of them are connected to the top row or to floating ball", messages[1]);
			Assert.Contains("object error - object in board requierd higher color limit", messages[2]);
			Assert.Contains("object error - rescue must be on normal bubble", messages[3]);
			// None of the four saves passed, so the project's bubbleshooternew folder was never
			// created.
			Assert.False(Directory.Exists(Path.Combine(save, "project", "bubbleshooternew")));
		}

		[Fact]
		public void ObjectiveDropdownsAndCountsFollowTheObjectivesList()
		{
			string save = NewSave(false);
			Directory.CreateDirectory(Path.Combine(save, "server", "levels"));
			// Bubble level 1 is served as level 4 for the second run's GetLevelWeb.
			File.Copy(Path.Combine(HostRun.RepoRoot, "Assets", "BubbleShooter", "Resources", "Json", "1.txt"), Path.Combine(save, "server", "levels", "4.txt"));
			// SyncFromUi stores dropdown 3 with count 12. The UI is then changed, and
			// SyncUiFromList must restore that pair, with the dropdown's entry showing 10003.
			string log = Run("BlockBlast2", save, null, "scene BloackBlastLevelBuilder", "set Objective2 Dropdown.value 3", "set Count2 InputField.text 12",
				"call LevelBuilderObjectives LevelBuilderObjectives.SyncFromUi", "set Objective2 Dropdown.value 0", "set Count2 InputField.text 5",
				"call LevelBuilderObjectives LevelBuilderObjectives.SyncUiFromList", "show Objective2", "show Count2", "show Count1");
			Assert.Contains("dropdown=\"10003\"", Block(log, "show Objective2"));
			Assert.Contains("input=\"12\"", Block(log, "show Count2"));
			Assert.Contains("input=\"0\"", Block(log, "show Count1"));
			// The second run reuses the save. Loading level 4 sets the objectives from the file:
			// the first gets dropdown 2 and count 8, and the 9 typed into Count3 is reset to 0.
			log = Run("BubbleShooter", save, null, "scene BubbleShooterLevelBuilder", "wait 1.2", "set Count3 InputField.text 9",
				"set LevelInputField InputField.text 4", "click Button - GetLevelWeb", "wait 0.5", "show Objective1", "show Count1", "show Count3");
			Assert.Contains("dropdown=\"2\"", Block(log, "show Objective1"));
			Assert.Contains("input=\"8\"", Block(log, "show Count1"));
			Assert.Contains("input=\"0\"", Block(log, "show Count3"));
		}

		[Fact]
		public void BotResultFileSumsThePlaysOfALevel()
		{
			string save = NewSave(false);
			string log = Run("BlockBlast2", save, null, new[] { "scene BlockBlast2Game", "set BlockBlast2Bot BlockBlast2Bot.enabled true",
				"call BlockBlast2Bot BlockBlast2Bot.StartBot false" }.Concat(Enumerable.Repeat("wait 20", 10)).ToArray());
			// The result of level 1 at 5 colours lands in the bot's d/_d folder of the project.
			var r = SimpleJSON.JSON.Parse(File.ReadAllText(Path.Combine(save, "project", "JsonToyBlastTwo", "d", "_d", "1_5.txt")));
			int I(string k) { return int.Parse(r[k].Value); }
			// Level 1 must be played 21 times at 5 colours, however the plays split between wins
			// and losses.
			Assert.Equal(21, I("wins") + I("loses"));
			Assert.True(I("Lscore") <= I("Ascore") && I("Ascore") <= I("Hscore"));
			// The lowest, average and highest values must be in order for both score and moves,
			// with the highest moves at most 5.
			Assert.True(I("Lmoves") <= I("Amoves") && I("Amoves") <= I("Hmoves") && I("Hmoves") <= 5);
			Assert.Equal("5", r["colors"].Value);
			// The log line repeats the file's counts, so the file and the bot's report are checked
			// against each other.
			Assert.Contains("Level 1 | colors : 5 | wins : " + I("wins") + " | loses : " + I("loses") + "\nHscore : " + I("Hscore"), log.Replace("\r", ""));
		}

		// ---- helpers ----

		/// <summary>A new save folder with the sample project in it (its default project folder) and, when asked, a player who has started.</summary>
		static string NewSave(bool started)
		{
			string save = HostRun.NewSave();
			Copy(Path.Combine(HostRun.RepoRoot, "tests", "ToolsData", "project"), Path.Combine(save, "project"));
			// Writes the int strted as 1 into playerprefs.json, overwriting any file already
			// there.
			if (started) File.WriteAllText(Path.Combine(save, "playerprefs.json"), "{\"ints\":{\"strted\":1}}");
			return save;
		}

		/// <summary>A copy of a game's data folder, for the tools that write into it.</summary>
		static string DataCopy(string game)
		{
			// Each copy goes into a fresh folder from HostRun.NewSave, so tests never write into
			// the repository's own game data.
			string dir = HostRun.NewSave();
			Copy(Path.Combine(HostRun.RepoRoot, "Assets", game), dir);
			return dir;
		}

		/// <summary>
		/// Copies a folder's files and then recurses into its subfolders; File.Copy without
		/// overwrite throws if a target file already exists.
		/// </summary>
		static void Copy(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
			foreach (string d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
		}

		/// <summary>HostRun.Run with a data folder.</summary>
		static string Run(string game, string save, string data, params string[] commands)
		{
			// The Host assembly is run through dotnet from the repo root, with all three streams
			// redirected so commands can be piped in and the log read back.
			ProcessStartInfo psi = new ProcessStartInfo("dotnet")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
				WorkingDirectory = HostRun.RepoRoot,
			};
			psi.ArgumentList.Add(typeof(Host.Program).Assembly.Location);
			// --data is passed only when a data folder is given; otherwise the arguments are just
			// the game and --save.
			foreach (string a in new[] { game, "--save", save }.Concat(data == null ? new string[0] : new[] { "--data", data })) psi.ArgumentList.Add(a);
			using (Process p = Process.Start(psi))
			{
				// Both output streams are read asynchronously before any input is written, so a
				// full pipe buffer can't stall the host while commands are still being sent.
				var err = p.StandardError.ReadToEndAsync();
				var output = p.StandardOutput.ReadToEndAsync();
				foreach (string c in commands) p.StandardInput.WriteLine(c);
				// Closing stdin marks the end of the commands, and the host must then exit on its
				// own.
				p.StandardInput.Close();
				// The wait is 300000 ms, five minutes. A timeout fails the test, and so does a
				// nonzero exit, with stderr in the failure message.
				Assert.True(p.WaitForExit(300000), "the start did not end");
				Assert.True(p.ExitCode == 0, "exit " + p.ExitCode + ": " + err.Result);
				return output.Result;
			}
		}

		/// <summary>The output of the first command that starts with the given text.</summary>
		static string Block(string log, string command)
		{
			// Only the first echo of the command is used, so later runs of the same command need a
			// Split on the echo instead.
			int at = log.IndexOf("> " + command);
			Assert.True(at >= 0, "no " + command);
			// Output starts on the line after the echo and runs to the next echo, keeping its
			// final newline. For "> a\nX\nY\n> b", the result is "X\nY\n"; with no later echo, it
			// runs to the end of the log.
			int start = log.IndexOf('\n', at) + 1, end = log.IndexOf("\n> ", start);
			return end < 0 ? log.Substring(start) : log.Substring(start, end - start + 1);
		}

		/// <summary>
		/// A split on part yields one more piece than there are matches: "a/b/c" split on "/" gives
		/// three pieces, so two matches. Matches are counted without overlap.
		/// </summary>
		static int Count(string text, string part) { return text.Split(part).Length - 1; }

		/// <summary>
		/// Removes "\r" and empty lines and sorts ordinally, so two outputs compare equal when they
		/// hold the same lines in any order; duplicate lines are kept.
		/// </summary>
		static string[] Lines(string text) { return text.Replace("\r", "").Split('\n').Where(l => l.Length > 0).OrderBy(l => l, StringComparer.Ordinal).ToArray(); }

		/// <summary>The builder cells that hold a ball: "Cell x,y/main ... image=Item n" lines of a show, sorted.</summary>
		static string[] Board(string text)
		{
			// Keeps main-layer lines that show an item image, and cuts each so it starts at "Cell
			// ", dropping anything printed before it. The order is that of the sorted full lines.
			return Lines(text).Where(l => l.Contains("/main (") && l.Contains("image=Item")).Select(l => l.Substring(l.IndexOf("Cell "))).ToArray();
		}
	}
}
