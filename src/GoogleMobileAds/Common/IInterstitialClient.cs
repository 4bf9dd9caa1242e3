namespace GoogleMobileAds.Common
{
    using System;
    using GoogleMobileAds.Api;

    /// <summary>
    /// Expected use, following the member docs: create with an ad unit id, load, check IsLoaded,
    /// show, then destroy. LoadAd returns nothing, so the outcome arrives only as OnAdLoaded or
    /// OnAdFailedToLoad. OnAdOpening and OnAdClosed bracket the time the ad covers the game.
    /// </summary>
    public interface IInterstitialClient
    {
        /// <summary>
        /// Occurs when an ad is received.
        /// </summary>
        event EventHandler<EventArgs> OnAdLoaded;

        /// <summary>
        /// Occurs when an ad failed to load. <see
        /// cref="GoogleMobileAds.Api.AdFailedToLoadEventArgs"/> provides error details.
        /// </summary>
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// Occurs when the ad is displayed. This can be used to pause your game or do any other
        /// appropriate action.
        /// </summary>
        event EventHandler<EventArgs> OnAdOpening;

        /// <summary>
        /// Occurs when the user is about to return to your app after viewing an ad.
        /// </summary>
        event EventHandler<EventArgs> OnAdClosed;

        /// <summary>
        /// Occurs when an ad leaves the application (for example, to go to the browser).
        /// </summary>
        event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>
        /// Creates an interstitial ad.
        /// </summary>
        void CreateInterstitialAd(string adUnitId);

        /// <summary>
        /// Creates a new <see cref="GoogleMobileAds.Api.AdRequest"/> and loads it into the
        /// interstitial ad.
        /// </summary>
        void LoadAd(AdRequest request);

        /// <summary>
        /// Returns <c>true</c> if the interstitial ad has loaded.
        /// </summary>
        bool IsLoaded();

        /// <summary>
        /// Shows the interstitial ad for display. You can use <see cref="IsLoaded"/> to check if
        /// it is appropriate to show the ad.
        /// </summary>
        void ShowInterstitial();

        /// <summary>
        /// Call this method to free up the memory of the ad. This doesn't ensure that the
        /// interstitial ad is destroyed. If it is fetched again before its destructor is
        /// automatically called this method will need to be called once more.
        /// </summary>
        void DestroyInterstitial();
    }
}
