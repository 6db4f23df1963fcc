using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using SimpleJSON;
using StandIn;
using Xunit;

namespace Tests
{
	// The web servers' stand-in and the jobs that talk to it: bonus levels, contact us, cross promotion, level builder.
	// The start runs the stand-in server with its data under <save>/server (README, "The web servers' stand-in").
	public class WebTests
	{
		/// <summary>
		/// Loaded once for the class from the repository's first level file. Trim strips the
		/// surrounding whitespace so the JSON sits cleanly inside the '^' and '|' separated replies
		/// built below.
		/// </summary>
		static readonly string Level = File.ReadAllText(Path.Combine(HostRun.RepoRoot, "Assets", "BlockBlast2", "Resources", "Json", "1.txt")).Trim();

		/// <summary>
		/// Subfolders such as "levels" or "icon" are created first. The full path is returned so a
		/// caller can overwrite the file, as the cross-promotion test does with image bytes.
		/// </summary>
		static string Server(string save, string file, string text)
		{
			string path = Path.Combine(save, "server", file);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);
			return path;
		}

		/// <summary>
		/// The reply is a header followed by '|' separated records of number^set^level JSON.
		/// Bonus(7) gives id 7 with levels 1 and 2 in set 1 and levels 3 and 4 in set 2; the tests
		/// expect only set 1 to show at first.
		/// </summary>
		static string Bonus(int id) { return "x^" + id + "^2|1^1^" + Level + "|2^1^" + Level + "|3^2^" + Level + "|4^2^" + Level; }

		/// <summary>
		/// Every key under "ints" is forced to 3. JsonNode.Parse throws if playerprefs.json does
		/// not exist yet, so a run on this save must come first.
		/// </summary>
		static void Stars(string save, params string[] keys)
		{
			string path = Path.Combine(save, "playerprefs.json");
			JsonNode prefs = JsonNode.Parse(File.ReadAllText(path));
			foreach (string k in keys) prefs["ints"][k] = 3;
			File.WriteAllText(path, prefs.ToJsonString());
		}

		[Fact]
		public void BonusEventShowsTheFetchedSetAndPlaysItsLevelInTheBonusMode()
		{
			string save = HostRun.NewSave();
			Server(save, "bonus_levels.txt", Bonus(7));
			// The call command logs "= " plus the returned mode prefix, and prefs dumps the saved
			// keys. The tests below search that log text.
			string log = HostRun.Run("BlockBlast2", save, "click BonusLevelsEventButton", "wait 1", "show BonusEventPanel", "click Bonus Level 2", "wait 1",
				"show StartGamePanel/Text - Level", "call Common Common.GetCurrentGameModePrefix", "click Button - Play", "wait 1", "prefs");
			Assert.Contains("BonusEventPanel/Bonus Level 2/Text - Number (-0.83, 1.56) text=\"2\"", log);
			Assert.DoesNotContain("Bonus Level 3", log);
			Assert.Contains("StartGamePanel/Text - Level (0, 2.6) text=\"Level 2\"", log);
			Assert.Contains("= ble", log);
			// The search starts at the Play click, so the game scene must load after it, not
			// earlier in the run.
			Assert.Contains("BlockBlast2Game", log.Substring(log.IndexOf("> click Button - Play")));
			Assert.Contains("bonuslevelsID = 7", log);
			Assert.Contains("BonusLevelsEventPiL = 7", log);
			// The server log must record a request carrying GID=2 after Bonus Level 2 was clicked.
			Assert.Contains("GID=2", File.ReadAllText(Path.Combine(save, "server", "requests.log")));
		}

		[Fact]
		public void BonusSetWithStarsOnEveryLevelGivesThreePrizesAndTheNextSetAndANewIdResets()
		{
			string save = HostRun.NewSave();
			Server(save, "bonus_levels.txt", Bonus(7));
			// This start-up run creates playerprefs.json and fetches bonus id 7 before Stars edits
			// the prefs.
			HostRun.Run("BlockBlast2", save, "wait 1");
			Stars(save, "lstable1", "lstable2");
			string log = HostRun.Run("BlockBlast2", save, "click BonusLevelsEventButton", "wait 1", "show BonusEventPanel", "prefs", "click Button - WinOK", "show WinEventPanel");
			// Exactly three lines may mention a prize image, one per prize.
			Assert.Equal(3, log.Split('\n').Count(l => l.Contains("WinEventPanel/Image - prize")));
			Assert.Matches("WinEventPanel/Text - prize3 .* text=\"\\d+ Coins\"", log);
			Assert.Contains("BonusEventPanel/NewLevelsMessage", log);
			// The trailing space matches the level object's own line, not a line for one of its
			// children.
			Assert.Contains("BonusEventPanel/Bonus Level 2 ", log);
			Assert.Contains("BonusLevelsEventSW = 1", log);
			// Finishing the set removes the star keys from the prefs.
			Assert.DoesNotContain("lstable1", log);
			Assert.DoesNotContain("cur = 20", log);
			Assert.Contains("! no active object WinEventPanel", log);

			// Publishing id 8 with a star already on lstable1 checks that the new id resets SW to
			// 0 and clears the star key on the next start.
			Server(save, "bonus_levels.txt", Bonus(8));
			Stars(save, "lstable1");
			log = HostRun.Run("BlockBlast2", save, "wait 1", "prefs");
			Assert.Contains("BonusLevelsEventPiL = 8", log);
			Assert.Contains("BonusLevelsEventSW = 0", log);
			Assert.DoesNotContain("lstable1", log);
		}

		[Fact]
		public void ContactUsSendsAMessageShowsTheReplyAndGivesItsRewardOnce()
		{
			string save = HostRun.NewSave();
			// The first Send has an empty field and must show the error; the text is filled in
			// before the second Send.
			string log = HostRun.Run("BlockBlast2", save, "click ContactUsMapButton", "wait 1", "click Button - Send", "show DidSendMessage",
				"set InputField-normal InputField.text \"Where are my coins?\"", "click Button - Send", "wait 1", "show DidSendMessage");
			Assert.Contains("Text - messageError (0, -2.5) text=\"Message is empty\"", log);
			Assert.Contains("Text - messageError (0, -2.5) text=\"Message Sent\"", log);
			// The server appends one tab-separated line per message, and only its last columns are
			// checked here.
			Assert.Contains("\tcom.example.blockblast2\t1\tWhere are my coins?", File.ReadAllText(Path.Combine(save, "server", "contactus_messages.txt")));

			// The text before '^' is shown as the reply. The part after '*' carries the reward,
			// here c100, which the assertions expect as 100 Coins.
			Server(save, "contactus_reply.txt", "Here are 100 coins^20240101*c100");
			// "wait 3" lets the reply arrive before the button is checked for its indicator. After
			// OK closes PrizePanel, the second show must report it as inactive.
			log = HostRun.Run("BlockBlast2", save, "wait 3", "show ContactUsMapButton", "click ContactUsMapButton", "wait 1", "show ResponseParent", "prefs",
				"click ContactUsPanel/Button - Exit", "wait 1", "call PiggyBankPanel PiggyBankPanel.Hide", "show PrizePanel", "click PrizePanel/Button - OK",
				"call PiggyBankPanel PiggyBankPanel.Hide", "show PrizePanel", "quit");
			Assert.Contains("ContactUsMapButton/Indication", log);
			Assert.Contains("Text - response msg (0, 1.46) text=\"Here are 100 coins\"", log);
			Assert.Contains("cur = 120", log);
			Assert.Contains("PrizePanel/Text - boost2 (0, -0.31) text=\"100 Coins\"", log);
			Assert.Contains("! no active object PrizePanel", log);
			Assert.DoesNotContain("[exception]", log);

			// A fresh run on the same save must keep 120 coins and show no indicator, so the
			// reward is granted only once.
			log = HostRun.Run("BlockBlast2", save, "wait 1", "show ContactUsMapButton", "prefs");
			Assert.Contains("cur = 120", log);
			Assert.DoesNotContain("ContactUsMapButton/Indication", log);
			Assert.Equal(2, File.ReadAllLines(Path.Combine(save, "server", "contactus_consumed.txt")).Length);
		}

		[Fact]
		public void CrossPromotionFetchesIconsAndInstalledListOffersTheInstallRewardAndAnAdClickOpensTheStore()
		{
			string save = HostRun.NewSave();
			// The two entries share cppriority but differ in installpriority. installed.txt below
			// marks com.example.installed as already on the device.
			Server(save, "cross_promotion.txt", "[{\"package\":\"com.example.other\",\"installpriority\":\"2\",\"cppriority\":\"1\"},"
				+ "{\"package\":\"com.example.installed\",\"installpriority\":\"3\",\"cppriority\":\"1\"}]");
			Server(save, "installed.txt", "[[\"1\",\"x\",\"com.example.installed\"]]");
			// Writing an empty file creates the icon folder and returns the path, and the icon
			// bytes then overwrite it.
			File.WriteAllBytes(Server(save, "icon/com.example.other.png", ""), System.Convert.FromBase64String(
				"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));
			string log = HostRun.Run("BlockBlast2", save, "wait 1", "call CrossPromotion CrossPromotion.ImageExist com.example.other",
				"call CrossPromotion CrossPromotion.ImageExist com.example.installed", "set CrossPromotionAd CrossPromotionAd.currentPackage com.example.other",
				"call CrossPromotionAd CrossPromotionAd.OnClick", "click Level 1", "wait 1", "click Button - Play", "wait 2",
				"call NoMovesPanel NoMovesPanel.ShowWithIndex 0 1", "wait 1", "show VideoParent", "click Button - Video", "wait 1", "prefs");
			string requests = File.ReadAllText(Path.Combine(save, "server", "requests.log"));
			Assert.Contains("GET /appdata.example/icon/com.example.other.png", requests);
			Assert.Contains("POST /appdata.example/data/get_installed.php AID=", requests);
			// Only the package whose icon was served reports an existing image.
			Assert.Contains("ImageExist com.example.other\n= True\n> call CrossPromotion CrossPromotion.ImageExist com.example.installed\n= False", log);
			Assert.Contains("analytics: cross promotion clicked com.example.other\nOpenURL: https://play.google.com/store/apps/details?id=com.example.other", log);
			// The Video button in the no-moves panel offers the install reward.
			Assert.Contains("Button - Video/Text - Reward (1.15, -1.25) text=\"install new game\n10 moves\"", log);
			Assert.Contains("rwrdinstcom.example.other = 1", log);
			// No install reward key is set for the package already listed as installed.
			Assert.DoesNotContain("com.example.installed = 1", log);
		}

		[Fact]
		public void LevelBuilderFetchesALevelByNumberAndPlaysIt()
		{
			string save = HostRun.NewSave();
			Server(save, "levels/7.txt", Level);
			// Three tries in order: an empty field, 99 with no levels/99.txt on the server, and 7,
			// which exists.
			string log = HostRun.Run("BlockBlast2", save, "scene LevelBuilderGoToLevel", "click Button - GetLevel", "show ErrorParent",
				"set LevelInputField InputField.text 99", "click Button - GetLevel", "wait 1", "show ErrorParent",
				"set LevelInputField InputField.text 7", "click Button - GetLevel", "wait 1");
			Assert.Contains("ErrorParent/Text - Error (0, -0.83) text=\"no level entered\"", log);
			Assert.Contains("ErrorParent/Text - Error (0, -0.83) text=\"level doesnt exist\"", log);
			// The search starts at the third input, so the game scene must come from fetching
			// level 7.
			Assert.Contains("[scene] BlockBlast2Game", log.Substring(log.IndexOf("InputField.text 7")));
			Assert.Contains("LVL=7", File.ReadAllText(Path.Combine(save, "server", "requests.log")));
		}

		// The builders' lvl_get reply is "1" + the level JSON, and they parse it whole, as the old SimpleJSON reads it.
		[Fact]
		public void BuilderReplyWithItsLeadingOneParsesAsTheLevel()
		{
			Assert.Equal(JSONNode.Parse(Level).ToString(), JSONNode.Parse("1" + Level).ToString());
			// A field read from the prefixed reply must not be empty.
			Assert.NotEqual("", JSONNode.Parse("1" + Level)["rules"]["moves"].Value);
		}

		// BonusEventHandler keeps the fetched levels in BonusEventDataStorage: a new data id drops the old ones, a set reads back sorted by id.
		[Fact]
		public void BonusStorageSortsASetByIdAndANewDataIdDropsTheOldLevels()
		{
			// Pointing storage at a fresh folder makes it start empty and keeps the test apart
			// from other runs.
			Engine.PersistentDataPath = HostRun.NewSave();
			BonusEventDataStorage.OnNewDataArrived(5);
			// Arguments are id, set and data, saved out of id order on purpose.
			BonusEventDataStorage.SaveLevel(3, 1, "c");
			BonusEventDataStorage.SaveLevel(1, 1, "a");
			BonusEventDataStorage.SaveLevel(2, 2, "b");
			// Set 1 holds ids 3 and 1, which read back as "a" then "c"; "b" belongs to set 2.
			Assert.Equal(new[] { "a", "c" }, BonusEventDataStorage.GetSortedLevelsBySet(1).Select(l => l.levelData));
			BonusEventDataStorage.OnNewDataArrived(6);
			Assert.Empty(BonusEventDataStorage.GetSortedLevelsBySet(1));
			Assert.Equal(6, BonusEventDataStorage.GetStorageDataID());
		}
	}
}
