/*
 * Base of each game's bridge between the shared meta layer (map, panels) and that game's own
 * handler. The game's subclass publishes itself as instance in its Awake and answers for its game;
 * the bodies here are what a game gets when it does not override a call.
 */
using UnityEngine;

public class OverRideEvents : MonoBehaviour
{
	public static OverRideEvents instance;

	public virtual void OnMoreMoves(int amount)
	{
	}

	public virtual void OnDidntGetMoreMoves()
	{
	}

	public virtual void OnDidntWinLowLevel()
	{
	}

	public virtual void OnRestart()
	{
	}

	public virtual int GetScore()
	{
		return 0;
	}

	public virtual int GetStarsCount()
	{
		return 0;
	}

	public virtual int GetMovesUsed()
	{
		return 0;
	}

	public virtual string GetMapSceneName()
	{
		return Common.GetMapSceneName();
	}

	public virtual string GetGameSceneName()
	{
		return string.Empty;
	}

	public virtual void OnPressedPlayLevelButton(int level, int repeatTimes, string json, StartGameBoostData boostData, int fakeDisplayLevel = -1)
	{
	}

	public virtual int GetCurrentLevel()
	{
		return 0;
	}

	public virtual int GetHandlerFileLevel()
	{
		return GetCurrentLevel();
	}

	/// <summary>
	/// [0] the number of the level file to read, [1] how many times that file has been repeated.
	/// </summary>
	public virtual int[] GetFileLevel(int level)
	{
		return new int[] { level, 0 };
	}

	public virtual int GetHardLevelIndex(int levelNumber)
	{
		return 0;
	}

	public virtual string GetBoostKey(int index)
	{
		return string.Empty;
	}

	public virtual string GetBoostName(int index)
	{
		return string.Empty;
	}

	public virtual Sprite GetBoostSprite(int index, Sprite origin)
	{
		return origin;
	}

	public virtual string GetBoostPKey(int index)
	{
		return "bpk" + index;
	}

	public virtual string GetBoostPName(int index)
	{
		return new string[] { "Missle", "Bomb", "Disco" }[index - 1];
	}

	public virtual Sprite GetBoostPSprite(int index, Sprite origin)
	{
		return origin;
	}

	/// <summary>
	/// [0] moves given for a rewarded video, [1] moves bought with coins.
	/// </summary>
	public virtual int[] GetMoreMovesAmounts()
	{
		return new int[] { 5, 5 };
	}

	public virtual bool PBoostsActive()
	{
		return false;
	}

	public virtual bool SpecialOfferActive()
	{
		return false;
	}
}
