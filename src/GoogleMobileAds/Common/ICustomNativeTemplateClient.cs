namespace GoogleMobileAds.Common
{
    using System.Collections.Generic;

    /// <summary>
    /// Interface for CustomNativeTemplateAd.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        /// <summary>
        /// Gets MediaContent.TemplateId.
        /// </summary>
        string GetTemplateId();

        /// <summary>
        /// Gets MediaContent.ImageByteArray.
        /// </summary>
        byte[] GetImageByteArray(string key);

        /// <summary>
        /// Gets MediaContent.AvailableAssetNames.
        /// </summary>
        List<string> GetAvailableAssetNames();

        /// <summary>
        /// Gets MediaContent.GetText.
        /// </summary>
        string GetText(string key);

        /// <summary>
        /// Performs MediaContent.PerformClick.
        /// </summary>
        void PerformClick(string assetName);

        /// <summary>
        /// Performs MediaContent.RecordImpression.
        /// </summary>
        void RecordImpression();
    }
}
