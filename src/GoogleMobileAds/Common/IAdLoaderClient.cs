/*
 * Contract a platform ad loader implements: LoadAd takes an AdRequest, and the outcome is reported
 * through one of two events. Subscribe to both events before loading so neither a failure nor a
 * loaded custom template ad is missed.
 */
using System;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    public interface IAdLoaderClient
    {
        // Called when an ad request failed.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Called when a native custom template ad has loaded.
        event EventHandler<CustomNativeEventArgs>
            OnCustomNativeTemplateAdLoaded;

        // Loads a native ad.
        void LoadAd(AdRequest request);
    }
}
