// Stands in for the Google Mobile Ads plugin types that the vendored files in src/GoogleMobileAds
// name but do not hold. Types only: no ad is requested; the game's ads go through AdmobAdsImp
// (stubs/Services).
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
	}

	public class CustomNativeEventArgs : EventArgs
	{
	}
}
