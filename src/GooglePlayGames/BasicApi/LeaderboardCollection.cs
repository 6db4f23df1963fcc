/*
 * Chooses public or social leaderboard scope; values start at one, so zero is unnamed.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardCollection
    {
        Public = 1,
        Social = 2,
    }
}
