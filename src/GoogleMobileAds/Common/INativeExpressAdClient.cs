namespace GoogleMobileAds.Common
{
    using System;
    using GoogleMobileAds.Api;

    /// <summary>
    /// The view is created by one of two overloads: an AdPosition anchor, or explicit x and y
    /// screen coordinates. LoadAd then fills it, and the outcome arrives only as OnAdLoaded or
    /// OnAdFailedToLoad, since LoadAd returns nothing. Show and Hide change visibility only and
    /// keep the view. DestroyNativeExpressAdView removes both the view and the ad, so a destroyed
    /// view must be created again before loading.
    /// </summary>
    public interface INativeExpressAdClient
    {
        #region GMA Events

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

        #endregion

        #region Ad Creation

        /// <summary>
        /// Creates a native express ad view.
        /// </summary>
        /// <param name="adUnitId">Ad unit identifier.</param>
        /// <param name="adSize">Ad size.</param>
        /// <param name="position">Position.</param>
        void CreateNativeExpressAdView(string adUnitId,
                                       AdSize adSize,
                                       AdPosition position);
        /// <summary>
        /// Creates a native express ad view with the specified position.
        /// </summary>
        /// <param name="adUnitId">Ad unit identifier.</param>
        /// <param name="adSize">Ad size.</param>
        /// <param name="x">The x position of the ad view on the screen.</param>
        /// <param name="y">The y position of the ad view on the screen.</param>
        void CreateNativeExpressAdView(string adUnitId,
                                       AdSize adSize,
                                       int x, int y);
        /// <summary>
        /// Creates a new <see cref="GoogleMobileAds.Api.AdRequest"/> and loads it into the
        /// native express ad view.
        /// </summary>
        /// <param name="request">The request to load the native express ad view with.</param>
        void LoadAd(AdRequest request);

        #endregion

        #region Ad Rendering

        /// <summary>
        /// Shows the native express ad view on the screen.
        /// </summary>
        void ShowNativeExpressAdView();

        /// <summary>
        /// Hides the native express ad view from the screen.
        /// </summary>
        void HideNativeExpressAdView();

        #endregion

        /// <summary>
        /// Destroys both the native express ad view if one currently exists and the native express ad.
        /// </summary>
        void DestroyNativeExpressAdView();
    }
}
