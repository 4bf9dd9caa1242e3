namespace GoogleMobileAds.Common
{
    using System;
    using GoogleMobileAds.Api;

    /// <summary>
    /// Interface for an AdLoader.
    /// </summary>
    public interface IAdLoaderClient
    {
        /// <summary>
        /// Occurs when a CustomNativeTemplateAd is loaded.
        /// </summary>
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        /// <summary>
        /// Occurs when a native ad fails to load.
        /// </summary>
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// Loads a native ad. Notifications are sent using the OnCustomNativeTemplateAdLoaded
        /// and OnAdFailedToLoad events.
        /// </summary>
        /// <param name="request">
        /// The request to load the CustomNativeTemplateAd.
        /// </param>
        void LoadAd(AdRequest request);
    }
}
