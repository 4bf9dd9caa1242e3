namespace GoogleMobileAds.Api
{
    using System;

    /// <summary>
    /// Represents the type of native ad to request from the Google Mobile Ads SDK.
    /// </summary>
    [Serializable]
    public enum NativeAdType
    {
        /// <summary>
        /// Represents a native ad which the publisher specifies the visual elements for.
        /// </summary>
        CustomTemplate,
    }

    /// <summary>
    /// Specifies the gender of the user for demograhpic targeting purposes.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// The gender wasn't specified.
        /// </summary>
        Unknown,

        /// <summary>
        /// A male user.
        /// </summary>
        Male,

        /// <summary>
        /// A female user.
        /// </summary>
        Female
    }
}
