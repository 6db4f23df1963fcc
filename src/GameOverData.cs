/// <summary>
/// Carries the outcome and purchase flags of a finished game session.
/// </summary>
public class GameOverData
{
    public bool win;
    public bool reward;
    public int score;
    public int movesUsed;
    public bool useBooster;
    public bool startedWithBooster;
    public bool boughtMoves;
    public bool boughtBoost;
    public bool boughtCoins;
    public int trysToWin;
}
