using UnityEngine;

public class LivesManager : MonoBehaviour {

	const int liveFillTime = 30;//time (in mins) it takes to refill one live
	const int maxLivesNumber = 5;
	static bool dirty = true;
	static int cachedStamp;

    public bool addL;
    public bool takeL;
    public bool add1L;

    void Update()
    {
        if (addL)
        {
            addL = false;
            AddLives();
        }
        if (takeL)
        {
            takeL = false;
            TakeLive();
        }
        if (add1L)
        {
            add1L = false;
            AddOneLive();
        }
    }


	static int GetZeroLivesStamp()
	{		

		if(dirty)
		{
			dirty = false;

			cachedStamp = PlayerPrefs.GetInt ("zls");
		}

		return cachedStamp;
	}
	
    static void SetZeroLivesStamp(int timeStamp)
	{
        
        PlayerPrefs.SetInt ("zls", timeStamp);
		dirty = true;
	}

	public static int GetLivesLeft()
    {
		int zeroLivesStamp = GetZeroLivesStamp();
		int secondsSinceEpoch = AnalyticsHandler.GetTimeStamp();//unix timestamp

		int secondsInMin = 60;
		int secondsToNextLive = liveFillTime * secondsInMin;
		int timeOffset = secondsSinceEpoch - zeroLivesStamp;//time offset is the time elapsed (in seconds) since "zero lives" (either you ran out of lives or full lives) was last triggered, value is in seconds!!!!
		int maxOffset = maxLivesNumber * secondsToNextLive;
		int totalFillTime = maxOffset + timeOffset;//total fill time equals the time it takes to fill from zero lives to the time that has passed
		int livesToNow =  totalFillTime / secondsToNextLive ; //live to now is the player's lives calculated at the time the function is called, not adjusted to maxLives!!!!
		int lives = livesToNow > maxLivesNumber ? maxLivesNumber : livesToNow ;
		return lives;

	}

    /// <summary>
    /// Gets the time string until next live is full.
    /// </summary>
    /// <returns>The lives time string. ex:"05:23" </returns>
    public static string GetNextLivesTimeString()
    {
        int zeroLivesStamp = GetZeroLivesStamp();
        int secondsSinceEpoch = AnalyticsHandler.GetTimeStamp();//unix timestamp

        int secondsInMin = 60;
        int secondsToNextLive = liveFillTime * secondsInMin;
        int timeOffset = secondsSinceEpoch - zeroLivesStamp;//time offset is the time elapsed (in seconds) since "zero lives" (either you ran out of lives or full lives) was last triggered, value is in seconds!!!!
        int maxOffset = maxLivesNumber * secondsToNextLive;
        int totalFillTime = maxOffset + timeOffset;//total fill time equals the time it takes to fill from zero lives to the time that has passed
        int livesToNow = totalFillTime / secondsToNextLive; //live to now is the player's lives calculated at the time the function is called, not adjusted to maxLives!!!!
        int lives = livesToNow > maxLivesNumber ? maxLivesNumber : livesToNow;

        if (lives >= 5)
        {
            return "Full";
        }
        else
        {
            int secondsRemainder = liveFillTime * secondsInMin;
            int secondsRemaining = secondsRemainder - (totalFillTime - secondsToNextLive * livesToNow);
            int minRemaining = secondsRemaining / 60;
            int secRemaining = secondsRemaining % 60;
            string timeS = (minRemaining > 9 ? minRemaining.ToString() : "0" + minRemaining.ToString()) + ":" + (secRemaining > 9 ? secRemaining.ToString() : "0" + secRemaining.ToString());
            return timeS;
        }
    }

    /// <summary>
    /// Adds many Lives to the player's balance
    /// </summary>
    public static void AddLives()
	{
        SetZeroLivesStamp(0);
    }

    /// <summary>
    /// Adds one Life to the player's balance
    /// </summary>
    public static void AddOneLive()
    {
        int zeroLivesStamp = GetZeroLivesStamp();
        int attemptsLeft = GetLivesLeft();
        if (attemptsLeft == 5)
        {
            return;
        }
        int secondsInMin = 60;
        int secondsToNextLive = liveFillTime * secondsInMin;

        int zeroLivesStamp2 = zeroLivesStamp - secondsToNextLive;

        SetZeroLivesStamp(zeroLivesStamp2);

    }

    public static void TakeLive()
    {
        int zeroLivesStamp = GetZeroLivesStamp();
        int secondsSinceEpoch = AnalyticsHandler.GetTimeStamp();//unix timestamp
        int attemptsLeft = GetLivesLeft();
        if (attemptsLeft == 0)
        {
            return;
        }

        if (attemptsLeft >= 5)
        {
            zeroLivesStamp = secondsSinceEpoch;
        }
        int secondsInMin = 60;
        int secondsToNextLive = liveFillTime * secondsInMin;
        int zeroLivesStamp2 = zeroLivesStamp + secondsToNextLive;

        SetZeroLivesStamp(zeroLivesStamp2);
    }

    public static bool IsLivesFull()
    {
        return GetLivesLeft() >= 5;
    }
}
