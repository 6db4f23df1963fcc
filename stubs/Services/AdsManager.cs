// Stands in for the ads SDK's static front (interstitials, rewarded videos, the no-ads switch).
// No ad is shown: each call is logged, and a rewarded video counts as watched to its end, so its
// reward callback runs at once.
using System;
using UnityEngine;

public static class AdsManager
{
	/// <summary>Set once the player has bought (or been granted) no ads.</summary>
	public static bool NoAds { get; private set; }

	public static void ShowInterstetial()
	{
		Debug.Log("[Ads] ShowInterstetial" + (NoAds ? " (no ads: skipped)" : ""));
	}

	public static void CheckShowGameOverAd()
	{
		Debug.Log("[Ads] CheckShowGameOverAd" + (NoAds ? " (no ads: skipped)" : ""));
	}

	public static void SetNoAds()
	{
		NoAds = true;
		Debug.Log("[Ads] SetNoAds");
	}

	public static void ShowRewardVideo(Action onDone)
	{
		Debug.Log("[Ads] ShowRewardVideo: watched to the end");
		if (onDone != null) onDone();
	}
}
