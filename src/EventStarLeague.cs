/*
 * Star league event. The games report the stars a won level added (levels above 5, normal mode);
 * the league server is not rebuilt, so the report is only written to the log.
 */
using UnityEngine;

public class EventStarLeague
{
	public static void SendStarDelta(int starsDelta)
	{
		Debug.Log("star league: stars delta " + starsDelta);
	}
}
