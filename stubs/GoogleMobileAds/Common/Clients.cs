// Stand-in clients for the Google Mobile Ads SDK, implementing the project's own IInterstitialClient
// and INativeExpressAdClient: a load fills at once (OnAdLoaded), unless FailLoads is set, when it
// reports OnAdFailedToLoad. Show, hide and destroy print [ad] lines.
using System;
using GoogleMobileAds.Api;
using UnityEngine;

namespace GoogleMobileAds.Common
{
	public static class AdService
	{
		/// <summary>Makes the next loads fail, as with no fill.</summary>
		public static bool FailLoads;
	}

	public class InterstitialClient : IInterstitialClient
	{
		string adUnitId;
		bool loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public void CreateInterstitialAd(string adUnitId) => this.adUnitId = adUnitId;

		public void LoadAd(AdRequest request)
		{
			loaded = !AdService.FailLoads;
			Host.Print("[ad] interstitial " + (loaded ? "loaded " : "failed to load ") + adUnitId);
			if (loaded)
			{
				OnAdLoaded?.Invoke(this, EventArgs.Empty);
			}
			else
			{
				OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
			}
		}

		public bool IsLoaded() => loaded;

		/// <summary>
		/// Opening and closing are raised back to back in this one call, where a real interstitial
		/// stays on screen until the user closes it.
		/// </summary>
		public void ShowInterstitial()
		{
			Host.Print("[ad] interstitial shown");
			loaded = false;
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}

		public void DestroyInterstitial()
		{
			loaded = false;
			Host.Print("[ad] interstitial destroyed");
		}
	}

	public class NativeExpressAdClient : INativeExpressAdClient
	{
		string adUnitId;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		/// <summary>
		/// Size and position, or x and y in the next overload, are ignored; only the unit id is
		/// kept.
		/// </summary>
		public void CreateNativeExpressAdView(string adUnitId, AdSize adSize, AdPosition position) => this.adUnitId = adUnitId;

		public void CreateNativeExpressAdView(string adUnitId, AdSize adSize, int x, int y) => this.adUnitId = adUnitId;

		public void LoadAd(AdRequest request)
		{
			Host.Print("[ad] native " + (AdService.FailLoads ? "failed to load " : "loaded ") + adUnitId);
			if (AdService.FailLoads)
			{
				OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
			}
			else
			{
				OnAdLoaded?.Invoke(this, EventArgs.Empty);
			}
		}

		public void ShowNativeExpressAdView() => Host.Print("[ad] native shown");

		public void HideNativeExpressAdView() => Host.Print("[ad] native hidden");

		public void DestroyNativeExpressAdView() => Host.Print("[ad] native destroyed");
	}
}
