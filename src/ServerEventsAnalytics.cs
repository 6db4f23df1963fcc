/*
 * Reports economy events (boosters and coins gained or used, moves bought) with an amount. The
 * report is only written to the log.
 */
using UnityEngine;

public class ServerEventsAnalytics
{
	public enum EVENT_ID
	{
		BOOSTER_GAIN,
		BOOSTER_USE,
		COIN_GAIN,
		COIN_USE,
		BOUGHT_MORE_MOVES
	}

	public static void SendEvent(EVENT_ID id, int amount)
	{
		Debug.Log("server event: " + id + " " + amount);
	}
}
