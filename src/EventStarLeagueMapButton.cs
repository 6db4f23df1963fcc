/*
 * The map's star league button. STAR_DELTA holds the stars the last won level added, set by the
 * games when they report them to EventStarLeague.
 */
using UnityEngine;

public class EventStarLeagueMapButton : MonoBehaviour
{
	public static int STAR_DELTA;
}
