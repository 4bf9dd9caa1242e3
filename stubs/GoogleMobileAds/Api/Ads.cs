// Stand-in for the Google Mobile Ads SDK's API: requests, sizes, positions, the banner view, and the
// interstitial and native express views, which work through the project's own client interfaces
// (src/GoogleMobileAds/Common) and the stand-in clients beside this file. A load fills at once;
// show, hide and destroy print [ad] lines.
using System;
using GoogleMobileAds.Common;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() => new AdRequest();
		}
	}

	/// <summary>
	/// Unlike the SDK's AdSize, these carry no width or height: each size is an empty object.
	/// </summary>
	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
		public static readonly AdSize MediumRectangle = new AdSize();
	}

	public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class CustomNativeEventArgs : EventArgs { }

	public class BannerView
	{
		readonly string adUnitId;

		/// <summary>
		/// Size and position are ignored, where the SDK uses them to place the banner; LoadAd only
		/// prints, and no load event is raised.
		/// </summary>
		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request) => Host.Print("[ad] banner loaded " + adUnitId);

		public void Show() => Host.Print("[ad] banner shown");

		public void Hide() => Host.Print("[ad] banner hidden");

		public void Destroy() => Host.Print("[ad] banner destroyed");
	}

	public class InterstitialAd
	{
		readonly IInterstitialClient client = new InterstitialClient();

		public InterstitialAd(string adUnitId)
		{
			client.CreateInterstitialAd(adUnitId);
			client.OnAdLoaded += (sender, args) => OnAdLoaded?.Invoke(this, args);
			client.OnAdFailedToLoad += (sender, args) => OnAdFailedToLoad?.Invoke(this, args);
		}

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public void LoadAd(AdRequest request) => client.LoadAd(request);

		public bool IsLoaded() => client.IsLoaded();

		public void Show() => client.ShowInterstitial();

		public void Destroy() => client.DestroyInterstitial();
	}

	public class NativeExpressAdView
	{
		readonly INativeExpressAdClient client = new NativeExpressAdClient();

		public NativeExpressAdView(string adUnitId, AdSize adSize, AdPosition position)
		{
			client.CreateNativeExpressAdView(adUnitId, adSize, position);
			client.OnAdLoaded += (sender, args) => OnAdLoaded?.Invoke(this, args);
			client.OnAdFailedToLoad += (sender, args) => OnAdFailedToLoad?.Invoke(this, args);
		}

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public void LoadAd(AdRequest request) => client.LoadAd(request);

		public void Show() => client.ShowNativeExpressAdView();

		public void Hide() => client.HideNativeExpressAdView();

		public void Destroy() => client.DestroyNativeExpressAdView();
	}
}
