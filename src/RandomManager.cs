/*
 * Stores three seed values from Init and gives static integer random draws for game, board
 * creation and bot use.
 */
using UnityEngine;

class RandomManager
{
    public static RandomManager instance;

    public int gameRandomCounter;
    public int boardCreationRandomCounter;
    public int botRandomCounter;
    public static void Init(int gameSeed,int boardSeed,int botSeed)
    {
        instance = new RandomManager();
        instance.gameRandomCounter = gameSeed;
        instance.boardCreationRandomCounter = boardSeed;
        instance.botRandomCounter = botSeed;
    }
    /// <summary>
    /// All three draws call Random.Range with an exclusive upper bound, so GetRandom(0, 3) returns
    /// 0, 1 or 2.
    /// </summary>
    public static int GetRandom(int low, int heigh)
    {
        return Random.Range(low, heigh);
    }
    public static int GetBotRandom(int low, int heigh)
    {
        return Random.Range(low, heigh);
    }
    public static int GetBoardCreationRandom(int low, int heigh)
    {
        return Random.Range(low, heigh);
    }
}
