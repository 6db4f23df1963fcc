/*
 * Runs the three games through HostRun command scripts and checks the panels they all share, then
 * the price, refill and reward rules behind them. Each test writes a save folder whose PlayerPrefs
 * ints set up the case and usually enters level 1 from the map. It then pulls one command's output
 * out of the returned log by its "> " line. Many steps skip real play by setting GameHandler
 * fields or calling its methods by command. One test runs the host in this process instead, so it
 * can turn UnityIapImp.TestPaid on around its clicks and read PlayerPrefs and the panels directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	// The shared panels: pause, sound, back key, game over, out of moves, lives, shop, piggy bank
	public class PanelsTests
	{
		/// <summary>Three moves in a row in level 1 of each game (taps on a group, shots, swaps).</summary>
		static readonly Dictionary<string, string[]> Moves = new Dictionary<string, string[]>
		{
			["BlockBlast2"] = new[] { "tap 0 0.35", "tap 0 0.35", "tap 0 0.35" },
			["BubbleShooter"] = new[] { "tap -2.5 -1", "tap -2.5 -1", "tap -2.5 -1" },
			["MatchThree2"] = new[] { "drag 0 -1.46 0 -2.06", "drag 0 -1.46 0.6 -1.46", "drag -2.41 2.74 -2.41 2.14" },
		};

		/// <summary>
		/// The scene name each game loads for a level, looked up by the game-over test after its
		/// second Next click.
		/// </summary>
		static readonly Dictionary<string, string> Scene = new Dictionary<string, string>
		{
			["BlockBlast2"] = "BlockBlast2Game",
			["BubbleShooter"] = "GameBbl",
			["MatchThree2"] = "MatchThree2Game",
		};

		/// <summary>A save folder with these ints in its PlayerPrefs (e.g. "\"cur\":100").</summary>
		static string Save(string ints = "")
		{
			string save = HostRun.NewSave();
			// Every save sets strted to 1, and extra ints are added after a comma inside the same
			// object. The argument must therefore be bare JSON members, and the empty default
			// leaves strted as the only key.
			File.WriteAllText(Path.Combine(save, "playerprefs.json"), "{\"ints\":{\"strted\":1" + (ints == "" ? "" : "," + ints) + "}}");
			return save;
		}

		/// <summary>From the map into level 1, then the commands.</summary>
		static string Play(string game, string save, params string[] commands)
		{
			// The prefix opens level 1's start panel and plays it, waiting four seconds before the
			// test's own commands. The returned log therefore also holds the map's output.
			return HostRun.Run(game, save, new[] { "click Level 1", "wait 1", "click Button - Play", "wait 4" }.Concat(commands).ToArray());
		}

		/// <summary>The output of the n-th command that starts with the given text.</summary>
		static string After(string log, string command, int n = 1)
		{
			int at = -1;
			// Each search starts one past the last hit, so the n-th pass stops at the n-th line
			// beginning with "> " and the command. A prefix also matches longer commands, so "show
			// GameOverPanel" would match "show GameOverPanel/Text - Score" too.
			for (int i = 0; i < n; i++) at = log.IndexOf("> " + command, at + 1);
			Assert.True(at >= 0, "no command " + command);
			// The block runs from the command's own line up to the next "\n> " and keeps the
			// command text in it. The last command's block runs to the end of the log.
			int end = log.IndexOf("\n> ", at + 1);
			return end < 0 ? log.Substring(at) : log.Substring(at, end - at);
		}

		/// <summary>
		/// Current time in whole Unix seconds, so zls can be written a set number of seconds before
		/// or after the run starts.
		/// </summary>
		static int Unix() { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

		// ---- jobs ----

		[Theory]
		[InlineData("BlockBlast2")]
		[InlineData("MatchThree2")]
		[InlineData("BubbleShooter")]
		public void PauseTogglesHintsRestartsCountingALossAfterEnoughMovesAndGoesBackToTheMap(string game)
		{
			// The prefs reads come in order. The first two follow the hint toggles, the third the
			// restart with MovesUsed at 2, and the fourth the restart with MovesUsed at 10, which
			// is why only the fourth must hold the loss keys.
			string log = Play(game, Save(), "click button - Menu", "wait 1", "click Button - DisableHint", "show Button - DisableHint", "prefs",
				"click Button - DisableHint", "show Button - DisableHint", "prefs",
				"set GameHandler GameHandler.MovesUsed 2", "click Button - Restart", "wait 2", "show StartGamePanel/Text - Level", "prefs",
				"click Button - Play", "wait 4", "set GameHandler GameHandler.MovesUsed 10", "click button - Menu", "wait 1", "click Button - Restart", "wait 2", "prefs",
				"click Button - Play", "wait 4", "click button - Menu", "wait 1", "click Button - Map", "wait 2");
			// The label names what the button will do next, so once hints are off it reads "enable
			// hint" while hntdis is 1. The second click turns both back.
			Assert.Contains("Text - disableHint (0, 0.94) text=\"enable hint\"", After(log, "show Button - DisableHint"));
			Assert.Contains("hntdis = 1", After(log, "prefs"));
			Assert.Contains("Text - disableHint (0, 0.94) text=\"disable hint\"", After(log, "show Button - DisableHint", 2));
			Assert.Contains("hntdis = 0", After(log, "prefs", 2));
			// two moves: a restart counts no loss; ten moves: it does
			Assert.Contains("text=\"Level 1\"", After(log, "show StartGamePanel/Text - Level"));
			Assert.DoesNotContain("looscou", After(log, "prefs", 3));
			Assert.Contains("looslvl = 1", After(log, "prefs", 4));
			Assert.Contains("looscou = 1", After(log, "prefs", 4));
			// The scene line must be in the Map click's own block, before any later command.
			Assert.Contains("[scene] Map", After(log, "click Button - Map"));
		}

		[Theory]
		[InlineData("BlockBlast2")]
		[InlineData("MatchThree2")]
		[InlineData("BubbleShooter")]
		public void MusicAndSoundMuteFromTheMapAndThePausePanelHoldAfterARestart(string game)
		{
			// Both calls log a mute button's Image colour, and the asserts read an alpha of 0.7 as
			// muted and 1 as on.
			const string music = "call \"MapMenuPanel/Button - MuteMusic\" Image.get_color", sound = "call \"MapMenuPanel/Button - MuteSound\" Image.get_color";
			string save = Save();
			// Music is read as playing before any click, so the later False comes from the mute
			// click and not from music that never started.
			string log = HostRun.Run(game, save, "call Audio/Music AudioSource.get_isPlaying", "click Button - Menu", "wait 1",
				"click MapMenuPanel/Button - MuteMusic", music, sound, "call Audio/Music AudioSource.get_isPlaying",
				"click MapMenuPanel/Button - MuteSound", sound, "prefs");
			Assert.Contains("= True", After(log, "call Audio/Music"));
			Assert.Contains("= RGBA(1.000, 1.000, 1.000, 0.700)", After(log, music));   // dimmed: muted
			Assert.Contains("= RGBA(1.000, 1.000, 1.000, 1.000)", After(log, sound));
			Assert.Contains("= False", After(log, "call Audio/Music", 2));
			Assert.Contains("= RGBA(1.000, 1.000, 1.000, 0.700)", After(log, sound, 2));
			Assert.Contains("mutem = 1", After(log, "prefs"));
			Assert.Contains("mutes = 1", After(log, "prefs"));

			// a new start keeps both muted; the pause panel's buttons show it and turn them back on
			log = Play(game, save, "call Audio/Music AudioSource.get_isPlaying", "click button - Menu", "wait 1",
				"call \"PauseGamePanel/Button - MuteMusic\" Image.get_color", "click PauseGamePanel/Button - MuteMusic", "click PauseGamePanel/Button - MuteSound",
				"call Audio/Music AudioSource.get_isPlaying", "call \"PauseGamePanel/Button - MuteSound\" Image.get_color", "prefs");
			// The same save folder is passed in, so the mutem and mutes stored by the first run
			// are what keep the music off at this start. Clicking both pause-panel buttons plays
			// the music again and stores 0 for each.
			Assert.Contains("= False", After(log, "call Audio/Music"));
			Assert.Contains("= RGBA(1.000, 1.000, 1.000, 0.700)", After(log, "call \"PauseGamePanel/Button - MuteMusic\""));
			Assert.Contains("= True", After(log, "call Audio/Music", 2));
			Assert.Contains("= RGBA(1.000, 1.000, 1.000, 1.000)", After(log, "call \"PauseGamePanel/Button - MuteSound\""));
			Assert.Contains("mutem = 0", After(log, "prefs"));
			Assert.Contains("mutes = 0", After(log, "prefs"));
		}

		[Theory]
		[InlineData("BlockBlast2")]
		[InlineData("MatchThree2")]
		[InlineData("BubbleShooter")]
		public void BackKeyOpensTheExitPanelOnTheMapAndThePausePanelInAGame(string game)
		{
			// Escape in a level opens the pause panel, while the second run presses it on the map,
			// where it opens the exit panel.
			string log = Play(game, Save(), "key Escape", "wait 1", "show PauseGamePanel/Text - Title");
			Assert.Contains("PauseGamePanel/Text - Title (0, 2.81) text=\"Paused\"", After(log, "show PauseGamePanel"));

			// MoreGames must log the ads ShowInterstetial line. RateUs must log an OpenURL ending
			// in the game's name in lower case and store urgm = 1. ExitGame must log
			// Application.Quit.
			log = HostRun.Run(game, Save(), "key Escape", "wait 1", "show ExitGamePanel", "click Button - MoreGames", "click Button - RateUs", "prefs",
				"click Button - ExitGame", "show");
			Assert.Contains("ExitGamePanel/Button - ExitGame", After(log, "show ExitGamePanel"));
			Assert.Contains("[Ads] ShowInterstetial", After(log, "click Button - MoreGames"));
			Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example." + game.ToLowerInvariant(), After(log, "click Button - RateUs"));
			Assert.Contains("urgm = 1", After(log, "prefs"));
			Assert.Contains("Application.Quit", After(log, "click Button - ExitGame"));
			Assert.DoesNotContain("> show\n", log);   // the program ended before the next command
		}

		[Theory]
		[InlineData("BlockBlast2")]
		[InlineData("MatchThree2")]
		[InlineData("BubbleShooter")]
		public void GameOverShowsALossWithRetryAndAWinWithStarsShareAndNext(string game)
		{
			// MaxMoves is cut to 1 so the first of the game's moves spends the level; after six
			// seconds the out-of-moves panel is open, and its Exit gives the loss. The win half
			// plays nothing: ScoreMade is set to 5000 and OnGameWin is called by command.
			string log = Play(game, Save(), "set GameHandler GameHandler.MaxMoves 1", Moves[game][0], "wait 6", "click NoMovesPanel/Button - Exit", "wait 2", "show GameOverPanel",
				"click Button - NextReplay", "wait 2", "show StartGamePanel/Text - Level", "click Button - Play", "wait 4",
				"set GameHandler GameHandler.ScoreMade 5000", "call GameHandler GameHandler.OnGameWin", "wait 2", "show GameOverPanel", "prefs",
				"click Button - Share", "click Button - NextReplay", "wait 4", "call GameHandler GameHandler.OnGameWin", "wait 2", "click GameOverPanel/Button - Exit", "wait 1");
			string lost = After(log, "show GameOverPanel");
			Assert.Contains("Text - Status (0, 2.4) text=\"Game Lost\"", lost);
			Assert.Contains("Text - Play (0, -1.25) text=\"Retry\"", lost);
			Assert.Contains("Text - Score (0, 0.73) text=\"Score : ", lost);
			Assert.DoesNotContain("StarEffect", lost);
			Assert.DoesNotContain("Button - Share", lost);
			Assert.Contains("text=\"Level 1\"", After(log, "show StartGamePanel"));
			string won = After(log, "show GameOverPanel", 2);
			Assert.Contains("Text - Status (0, 2.4) text=\"Game Won\"", won);
			Assert.Contains("Text - Play (0, -1.25) text=\"Next\"", won);
			Assert.Contains("Text - Score (0, 0.73) text=\"Score : 5000\"", won);
			// Three StarEffect entries and lsta1 = 3 show that with ScoreMade at 5000, level 1
			// gets every star.
			Assert.Equal(3, Regex.Matches(won, "/StarEffect\\d ").Count);
			Assert.Contains("lsta1 = 3", After(log, "prefs"));
			Assert.Contains("[Share] subject \"New Amazing Game!\" text \"New Game Download Now! https://play.google.com/store/apps/details?id=com.example." + game.ToLowerInvariant(), log);
			Assert.Contains("[scene] " + Scene[game], After(log, "click Button - NextReplay", 2));   // after level 1 the next one starts at once
			// Next after level 1's win starts level 2, so the OnGameWin called there must log the
			// level over for level 2 as a win.
			Assert.Contains("analytics: level over 2 win True", log);
			Assert.Contains("[scene] Map", After(log, "click GameOverPanel/Button - Exit"));
		}

		[Theory]
		[InlineData("BlockBlast2")]
		[InlineData("MatchThree2")]
		[InlineData("BubbleShooter")]
		public void OutOfMovesBuysMovesForCoinsOpensTheShopWhenShortAndGivesMovesForAVideo(string game)
		{
			const string moves = "show Text - Moves";
			// Worked numbers: 30 coins less the first price of 25 leaves cur = 5, and the bought
			// moves read 5, then 4 after one more move. The later out-of-moves panel asks 50, more
			// than the 5 left, so Buy opens the shop. The video then gives 4 moves and cur stays
			// 5.
			string log = Play(game, Save("\"cur\":30"), "set GameHandler GameHandler.MaxMoves 1", Moves[game][0], "wait 6", "show NoMovesPanel/Button - Buy",
				"click NoMovesPanel/Button - Buy", "wait 2", "prefs", moves, Moves[game][1], "wait 6", moves,
				"set GameHandler GameHandler.MovesUsed 0", Moves[game][2], "wait 6", "show NoMovesPanel/Button - Buy", "click NoMovesPanel/Button - Buy", "wait 2",
				"show IAPPanel/Text - Title", "click IAPPanel/Button - Exit", "wait 2", "click Button - Video", "wait 2", moves, "prefs");
			Assert.Contains("Text - Price (-0.83, -1.25) text=\"25\"", After(log, "show NoMovesPanel/Button - Buy"));
			Assert.Contains("cur = 5", After(log, "prefs"));
			Assert.Contains("text=\"5\"", After(log, moves));
			Assert.Contains("text=\"4\"", After(log, moves, 2));   // play goes on
			Assert.Contains("Text - Price (-0.83, -1.25) text=\"50\"", After(log, "show NoMovesPanel/Button - Buy", 2));
			Assert.Contains("IAPPanel/Text - Title (0, 2.81) text=\"Shop\"", After(log, "show IAPPanel"));
			Assert.Contains("[Ads] ShowRewardVideo", After(log, "click Button - Video"));
			Assert.Contains("text=\"4\"", After(log, moves, 3));
			Assert.Contains("cur = 5", After(log, "prefs", 2));
		}

		[Theory]
		[InlineData("BlockBlast2")]
		[InlineData("MatchThree2")]
		[InlineData("BubbleShooter")]
		public void HillLevelsTakeALifeAWinGivesItBackAndWithNoneLeftPlayOffersARefill(string game)
		{
			const string lives = "show HeartsBar/Text - Lives";
			// Setting zls 9000 seconds ahead means all five lives are still missing, so Play on
			// level 1 opens the refill panel. Its Buy takes 25 of the 100 coins, giving 5 lives
			// and leaving cur = 75.
			string log = HostRun.Run(game, Save("\"cur\":100,\"zls\":" + (Unix() + 9000)), "click HillEventButton", "wait 1", "click InstructionsPanel/Button - Exit", "wait 1",
				lives, "click Level 1", "wait 1", "click Button - Play", "wait 1", "show FillHeartsPanel/Button - Buy", "click FillHeartsPanel/Button - Buy", "wait 2", lives,
				"show HillUI/Text - Coins", "prefs", "click Button - Play", "wait 4", "click button - Menu", "wait 1", "click Button - Map", "wait 1",
				"show LoseHeartPanel/Button - Act", "click Button - Act", "wait 2", "click InstructionsPanel/Button - Exit", "wait 1", lives,
				"click Level 1", "wait 1", "click Button - Play", "wait 4", "call GameHandler GameHandler.OnGameWin", "wait 2", "click GameOverPanel/Button - Exit", "wait 2",
				"click InstructionsPanel/Button - Exit", "wait 1", lives, "click Level 1", "wait 1", "click Button - Play", "wait 4", "click button - Menu", "wait 1",
				"click PauseGamePanel/Button - Restart", "wait 1", "click LoseHeartPanel/Button - Act", "wait 2", "show PauseGamePanel", "show StartGamePanel/Text - Level");
			Assert.Contains("text=\"0\"", After(log, lives));
			Assert.Contains("Text - Price (0.31, -1.25) text=\"25\"", After(log, "show FillHeartsPanel"));
			Assert.Contains("text=\"5\"", After(log, lives, 2));
			Assert.Contains("cur = 75", After(log, "prefs"));
			Assert.Contains("text=\"75\"", After(log, "show HillUI/Text - Coins"));   // the map's counter too
			// Leaving the level through the pause panel's Map button opens LoseHeartPanel. Its
			// button, labelled Exit, is clicked before the third lives read.
			Assert.Contains("Text - Button (0, -1.25) text=\"Exit\"", After(log, "show LoseHeartPanel"));
			Assert.Contains("text=\"4\"", After(log, lives, 3));   // the level took one
			Assert.Contains("text=\"4\"", After(log, lives, 4));   // the next took one and its win gave it back
			// Restart's "Retry" opens the start panel alone; the pause panel it came from stays closed
			Assert.Contains("! no active object PauseGamePanel", After(log, "show PauseGamePanel"));
			Assert.Contains("text=\"Level 1\"", After(log, "show StartGamePanel/Text - Level"));
		}

		[Theory]
		[InlineData("BlockBlast2")]
		[InlineData("MatchThree2")]
		[InlineData("BubbleShooter")]
		public void ShopListsCoinPacksAndTheOfferAndUnpaidBillingGrantsNothing(string game)
		{
			// The saved 55 coins must show on the map, in the shop header and in the final prefs.
			// Coins2 and the special offer reach billing but log not paid, and calling
			// IAPMobile.OnItemPurchased by command is refused. So no coins are added, no bbndl is
			// written and the offer stays listed.
			string log = HostRun.Run(game, Save("\"cur\":55"), "show Coins/Text - Coins", "click Button - Shop", "wait 1", "show IAPPanel", "show GameCurrency",
				"click Button - Coins2", "click Button - SpecialOffer", "wait 1", "call Managers IAPMobile.OnItemPurchased coins1", "prefs", "show IAPPanel/SpecialOfferParent");
			Assert.Contains("text=\"55\"", After(log, "show Coins"));
			string shop = After(log, "show IAPPanel");
			Assert.Contains("Text - Coins1 (0, 1.35) text=\"100 Coins\"", shop);
			Assert.Contains("Text - Coins2 (0, 0.52) text=\"300 Coins\"", shop);
			Assert.Contains("Text - Coins3 (0, -0.31) text=\"1000 Coins\"", shop);
			Assert.Contains("Text - SpecialOffer (0.42, -1.46) text=\"200 Coins + No Ads\"", shop);
			Assert.Contains("Text - Currency (0, 4.48) text=\"55\"", After(log, "show GameCurrency"));
			Assert.Contains("[IAP] BuyProductID coins2: not paid", log);
			Assert.Contains("[IAP] BuyProductID specialoffer: not paid", log);
			Assert.Contains("! IAPMobile is the store's: only billing may call it", log);
			Assert.Contains("cur = 55", After(log, "prefs"));
			Assert.DoesNotContain("bbndl", After(log, "prefs"));
			Assert.Contains("SpecialOfferParent/Button - SpecialOffer", After(log, "show IAPPanel/SpecialOfferParent"));
		}

		/// <summary>Runs the start in this process: only a test may set the billing stand-in to paid.</summary>
		[Fact]
		public void APaidPurchaseIsGrantedThroughIAPMobile()
		{
			// Starts the host in this process for BlockBlast2, using its data folder from the
			// repository and a new save holding 55 coins. Commands then runs text commands like
			// those HostRun takes, leaving PlayerPrefs, AdsManager and the panels for the asserts
			// to read.
			Host.Game.Start(Host.Options.Parse(new[] { "BlockBlast2", "--data", Path.Combine(HostRun.RepoRoot, "Assets", "BlockBlast2"),
				"--save", Save("\"cur\":55"), "--server", "http://127.0.0.1:9" }));
			Host.Commands commands = new Host.Commands();
			// TestPaid is static and is reset in finally, so it is on only for these clicks, even
			// when one of them throws.
			UnityIapImp.TestPaid = true;
			try
			{
				foreach (string c in new[] { "click Button - Shop", "wait 1", "click Button - Coins1", "click Button - SpecialOffer", "wait 2" }) commands.Run(c);
			}
			finally { UnityIapImp.TestPaid = false; }
			// Worked numbers: 55 saved, 100 from Coins1 and 200 from the offer make 355. The offer
			// also writes bbndl, turns NoAds on and hides its own button, and the currency text
			// shows the new total.
			Assert.Equal(355, UnityEngine.PlayerPrefs.GetInt("cur"));
			Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("bbndl"));
			Assert.True(AdsManager.NoAds);
			Assert.False(IAPPanel.instance.SpecialOfferParent.activeSelf);
			Assert.Equal("355", Common.instance.CurrencyText.text);
		}

		[Theory]
		[InlineData("BlockBlast2")]
		[InlineData("MatchThree2")]
		[InlineData("BubbleShooter")]
		public void PiggyBankFillsFromLevel45UpToAHundredAndUnpaidClaimingKeepsTheCoins(string game)
		{
			// The shared win: ScoreMade 5000 then OnGameWin, with a wait for the level to load
			// before and for the game-over panel after.
			string[] win = { "wait 4", "set GameHandler GameHandler.ScoreMade 5000", "call GameHandler GameHandler.OnGameWin", "wait 3" };
			// With mlc 43 and pigc 96, the map has no piggy button and level 44's win shows no pig
			// and leaves 96. Level 45's three-star win takes the count to 100, since 96 plus 6
			// would be 102.
			string log = HostRun.Run(game, Save("\"mlc\":43,\"pigc\":96"), new[] { "show PiggyBankMapButton", "call StartGamePanel StartGamePanel.PlayLevel 1 44" }.Concat(win)
				.Concat(new[] { "show GameOverPanel", "prefs", "click GameOverPanel/Button - Exit", "wait 2", "call StartGamePanel StartGamePanel.PlayLevel 1 45" }).Concat(win)
				.Concat(new[] { "show GameOverPanel", "prefs", "click GameOverPanel/Button - Exit", "wait 2", "click PiggyBankMapButton", "show PiggyBankPanel",
					"click PiggyBankPanel/Button - Buy", "prefs" }).ToArray());
			Assert.Contains("! no active object PiggyBankMapButton", After(log, "show PiggyBankMapButton"));   // the map shows it from level 45
			Assert.DoesNotContain("PigParent", After(log, "show GameOverPanel"));
			Assert.Contains("pigc = 96", After(log, "prefs"));
			Assert.Contains("GameOverPanel/PigParent/PiggyBankButton", After(log, "show GameOverPanel", 2));
			Assert.Contains("pigc = 100", After(log, "prefs", 2));   // three stars, 2 coins each, at most 100
			string pig = After(log, "show PiggyBankPanel");
			Assert.Contains("Text - Coins (0, 0.21) text=\"100 Full\"", pig);
			Assert.Contains("Text - Full (0, -0.42) text=\"The piggy bank is full\"", pig);
			Assert.Contains("Text - Break (0, -1.67) text=\"Break\"", pig);
			Assert.Contains("[IAP] BuyProductID pb: not paid", After(log, "click PiggyBankPanel/Button - Buy"));
			// Claiming with billing unpaid leaves pigc at 100, cur equal to its value after level
			// 45's win, and no pigcl key.
			string after = After(log, "prefs", 3);
			Assert.Contains("pigc = 100", after);
			Assert.Contains("cur = " + Regex.Match(After(log, "prefs", 2), "cur = (\\d+)").Groups[1].Value, after);
			Assert.DoesNotContain("pigcl", after);
		}

		// ---- rules ----

		[Theory]
		// "zls" is when all five are back; one comes back every 30 minutes before that
		[InlineData(9000, "0", "^(30:00|29:5\\d)$")]
		[InlineData(3600, "3", "^(30:00|29:5\\d)$")]
		[InlineData(1740, "4", "^(29:00|28:5\\d)$")]
		[InlineData(-60, "5", "^Full$")]
		public void LivesRefillOneEveryThirtyMinutesUpToFive(int stampFromNow, string lives, string next)
		{
			// Worked rows: 9000 s is five 30-minute steps, so 0 lives. 3600 s is two steps, so 3
			// lives, with the next due in a full 30:00. 1740 s is under one step, so 4 lives, with
			// 29:00 to wait. A stamp 60 s in the past shows 5 and Full.
			string log = HostRun.Run("BlockBlast2", Save("\"zls\":" + (Unix() + stampFromNow)), "show HeartsBar");
			Assert.Contains("HeartsBar/Text - Lives (-2.29, 4.43) text=\"" + lives + "\"", log);
			// The countdown patterns also accept a few seconds under the full wait, since time
			// passes between writing the save and showing the bar.
			Assert.Matches(next, Regex.Match(log, "Text - LivesTime \\S+ \\S+ text=\"([^\"]*)\"").Groups[1].Value);
		}

		[Theory]
		[InlineData("BlockBlast2")]
		[InlineData("MatchThree2")]
		[InlineData("BubbleShooter")]
		public void CoinRewardComesWithTheFirstWinOfEveryThirdLevelOnly(string game)
		{
			List<string> c = new List<string>();
			// Levels 2, 3 and 3 are each started and won once from 20 coins. The first prefs still
			// read 20, and level 3's first win shows "you won +2" and stores 22. Its repeat win
			// hides CoinWon and leaves 22 for the map.
			foreach (int level in new[] { 2, 3, 3 })
				c.AddRange(new[] { "call StartGamePanel StartGamePanel.PlayLevel " + level + " " + level, "wait 4", "call GameHandler GameHandler.OnGameWin", "wait 2",
					"show GameOverPanel/Text - Score", "show GameOverPanel/CoinWon", "prefs", "click GameOverPanel/Button - Exit", "wait 2" });
			c.AddRange(new[] { "wait 2", "show Coins/Text - Coins" });
			string log = HostRun.Run(game, Save("\"cur\":20,\"mlc\":1"), c.ToArray());
			Assert.Contains("Text - Score (0, 0.73)", After(log, "show GameOverPanel/Text - Score"));
			Assert.Contains("cur = 20", After(log, "prefs"));
			Assert.Contains("Text - CoinWon (0.21, 0.73) text=\"you won +2\"", After(log, "show GameOverPanel/CoinWon", 2));
			Assert.Contains("cur = 22", After(log, "prefs", 2));
			Assert.Contains("! no active object GameOverPanel/CoinWon", After(log, "show GameOverPanel/CoinWon", 3));
			Assert.Contains("cur = 22", After(log, "prefs", 3));
			Assert.Contains("text=\"22\"", After(log, "show Coins"));
		}

		[Fact]
		public void MovePricesAndAmountsRiseWithEachOutOfMovesInALevel()
		{
			List<string> c = new List<string>();
			// ShowWithIndex runs with indices 0 to 3, and each panel is hidden again before the
			// next is shown.
			for (int i = 0; i < 4; i++)
				c.AddRange(new[] { "call NoMovesPanel NoMovesPanel.ShowWithIndex " + i + " 1", "wait 1", "show NoMovesPanel", "call NoMovesPanel NoMovesPanel.Hide", "wait 1" });
			string log = Play("BlockBlast2", Save(), c.ToArray());
			// Expected per index: the price rises by 25 each time, bought moves grow from 5 to 7
			// and stay there, and video moves fall from 5 to 4 after the first.
			string[] price = { "25", "50", "75", "100" }, buy = { "5", "6", "7", "7" }, video = { "5", "4", "4", "4" };
			for (int i = 0; i < 4; i++)
			{
				string panel = After(log, "show NoMovesPanel", i + 1);
				Assert.Contains("Text - Price (-0.83, -1.25) text=\"" + price[i] + "\"", panel);
				Assert.Contains("Text - Description (0, 1.77) text=\"Get " + buy[i] + " more moves?\"", panel);
				// The video button's text holds a line break between "watch video" and the move
				// count.
				Assert.Contains("text=\"watch video\n" + video[i] + " moves\"", panel);
			}
		}

		[Theory]
		[InlineData("\"mutem\":1", "False", true)]
		[InlineData("\"mutes\":1", "True", false)]
		public void SavedMuteStateStopsTheMusicOrTheSounds(string ints, string musicPlays, bool soundPlays)
		{
			// Each row saves one flag. With mutem, the music stops while playSound still returns
			// its Click source. With mutes, the music keeps playing while the call's result no
			// longer names that source.
			string log = HostRun.Run("BlockBlast2", Save(ints), "call Audio/Music AudioSource.get_isPlaying", "call Audio Audio.playSound Click 0");
			Assert.Contains("= " + musicPlays, After(log, "call Audio/Music"));
			Assert.Equal(soundPlays, After(log, "call Audio Audio.playSound").Contains("= Click (UnityEngine.AudioSource)"));
		}
	}
}
