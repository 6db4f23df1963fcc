/*
 * Top score web event. A won level's score is synced with the event's server, which is not
 * rebuilt, so the sync is only written to the log.
 */
using UnityEngine;

public class EventTopScoreWebPanel : MonoBehaviour
{
	public static void Sync(string score, string level)
	{
		Debug.Log("top score web event: sync score " + score + " level " + level);
	}
}
