/*
 * Holds short string keys for values saved in PlayerPrefs. Each key must stay unique and
 * unchanged, because values saved under an old spelling are no longer found once the key changes.
 */
using UnityEngine;

public class Keys
{

    public const string HintDisabled = "hntdis";
    /// <summary>
    /// LevelAvatar reads this with GetInt as the last completed level, and flies from that level's
    /// button to the next one.
    /// </summary>
    public const string MaxLevelCompleded = "mlc";
    public const string AllStarsString = "ass";
    public const string Currency = "cur";
    public const string BundleBought = "bbndl";
    public const string LevelStars = "lsta";
    public const string LevelScore = "lsco";
    public const string UserRated = "urgm";
    public const string MainScreenCount = "msc";
    public const string GameOverCount = "goc";
    public const string PressedBoost = "prsbost";
    public const string StartSet = "strted";
    public const string ShowObjectivesFinger = "objfinger";
    public const string DidInstall = "ddinst";
    public const string SpecialOfferActive  = "specof";
    public const string SwitchBallFirstTime = "SwitchBallFirstTime";
    public const string LastGameWon = "lstgmwn";
    public const string LastGiftLevel="giftlvl";
    public const string WinBringDown="winBringd";

    public const string InstallTime = "instme";
    public const string SpecialOfferTime = "offertime";
    public const string SpinTime="spintime";
    public const string NoAds="noads";
    public const string StartGameBoost="sgboost";
    public const string LoseCount = "looscou";
    public const string LoseLevel = "looslvl";
    public const string TutorialSeenType = "tutsen";
    public const string RetentionDay = "retd";
    public const string RetentionWeek = "retw";
    public const string ZeroLivesStamp = "zls";
}
