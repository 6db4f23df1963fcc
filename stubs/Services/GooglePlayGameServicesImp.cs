// Stands in for the Google Play Games Services wrapper (achievements, leaderboards). The player is
// never signed in: each call is logged as refused.
using UnityEngine;

public class GooglePlayGameServicesImp
{
	public static readonly GooglePlayGameServicesImp instance = new GooglePlayGameServicesImp();

	public void UnlockAchivment(int index)
	{
		Debug.Log("[GPGS] UnlockAchivment " + index + ": not signed in");
	}

	public void ShowLeaderboard()
	{
		Debug.Log("[GPGS] ShowLeaderboard: not signed in");
	}

	public void ShowAchivmentsUI()
	{
		Debug.Log("[GPGS] ShowAchivmentsUI: not signed in");
	}
}
