/*
 * Single-member enum naming the native ad kind, so CustomTemplate is also the default.
 */
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    public enum NativeAdType
    {
        // Custom native ad. Only custom format native ads are supported.
        CustomTemplate
    }
}
