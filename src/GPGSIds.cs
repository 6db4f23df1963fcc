/// <summary>
/// Gathers the ids for the level-completion achievements and one leaderboard as compile-time string
/// constants, so callers refer to them by name. Because they are const, each value is copied into
/// every call site when that site is compiled.
/// </summary>
public static class GPGSIds
{
	public const string achievement_complete_level_10 = "a";
	public const string achievement_complete_level_100 = "a";
	public const string achievement_complete_level_200 = "a";
	public const string achievement_complete_level_300 = "a";
	public const string achievement_complete_level_400 = "a";
	public const string achievement_complete_level_50 = "a";
	public const string achievement_complete_level_500 = "a";
	public const string achievement_complete_level_600 = "a";
	public const string achievement_complete_level_700 = "a";
	public const string achievement_complete_level_800 = "a";
	public const string achievement_complete_level_900 = "a";
	public const string leaderboard_top_players = "a";
}
