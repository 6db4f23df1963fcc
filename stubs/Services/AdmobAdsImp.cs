// Stands in for the AdMob banner wrapper. No banner is shown; ShowBanner/HideBanner are logged and
// the screen keeps a banner-high strip at its bottom, as a device with the banner would.
using UnityEngine;

public class AdmobAdsImp : MonoBehaviour
{
	public static AdmobAdsImp instance;

	/// <summary>Banner height as a fraction of the view height (a 50 dp banner on a phone).</summary>
	public const float BannerViewportHeight = 0.08f;

	/// <summary>Gap kept above the banner by objects that are not laid flush on it.</summary>
	public const float MarginViewportHeight = 0.02f;

	public bool BannerShown { get; private set; }

	void Awake()
	{
		instance = this;
	}

	public void ShowBanner()
	{
		BannerShown = true;
		Debug.Log("[Ads] ShowBanner");
	}

	public void HideBanner()
	{
		BannerShown = false;
		Debug.Log("[Ads] HideBanner");
	}

	/// <summary>World Y of the banner's top edge: the bottom of the main camera's view plus the
	/// banner height. withMargin adds a small gap above it; panels laid flush on the banner pass
	/// false.</summary>
	public static float BannerWorldTopY(bool withMargin = true)
	{
		float v = BannerViewportHeight + (withMargin ? MarginViewportHeight : 0f);
		return Camera.main.ViewportToWorldPoint(new Vector3(0.5f, v, 0f)).y;
	}
}
