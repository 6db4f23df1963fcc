/*
 * Accessor for one loaded custom native template ad, with assets looked up by name.
 * GetAvailableAssetNames lists the keys that GetText and GetImageByteArray take. PerformClick and
 * RecordImpression report clicks on an asset and the ad being shown.
 */
using System.Collections.Generic;

namespace GoogleMobileAds.Common
{

    public interface ICustomNativeTemplateClient
    {
        // Returns template ID for the custom native template ad.
        string GetTemplateId();

        // Returns the byte array for the image asset associated with the key
        // asset name.
        byte[] GetImageByteArray(string key);

        // Returns the list of available asset names.
        List<string> GetAvailableAssetNames();

        // Returns the string associated with the given key asset name.
        string GetText(string key);

        // Performs a click on the native ad for the given asset.
        void PerformClick(string assetName);

        // Records the corresponding impression.
        void RecordImpression();
    }
}
