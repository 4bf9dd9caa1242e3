// Stand-in for the Chartboost SDK (interstitials and rewarded videos). A cache makes has... true; show
// prints [ad] and uses the cached ad; a rewarded video, when shown, completes
// (didCompleteRewardedVideo, then didDismissRewardedVideo). Tests may make loads fail or the viewer
// skip. The SDK's enums stay in src/ChartboostSDK/Chartboost.cs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public enum CBImpressionError { Internal = 0, NoAdFound = 4, SessionNotStarted = 6 }

	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");
		public static readonly CBLocation HomeScreen = new CBLocation("Home Screen");

		readonly string name;

		CBLocation(string name) { this.name = name; }

		public override string ToString() => name;
	}

	public static class Chartboost
	{
		static readonly HashSet<CBLocation> interstitials = new HashSet<CBLocation>();
		static readonly HashSet<CBLocation> videos = new HashSet<CBLocation>();

		/// <summary>Test settings: no ad fills (none cached is had); the viewer closes a rewarded video before its end.</summary>
		public static bool FailLoads, ViewerSkips;

		public static event Action<CBLocation> didDismissRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;

		internal static void Reset()
		{
			interstitials.Clear();
			videos.Clear();
			FailLoads = ViewerSkips = false;
			didDismissRewardedVideo = null;
			didCompleteRewardedVideo = null;
			didFailToLoadRewardedVideo = null;
		}

		public static bool hasInterstitial(CBLocation location) => !FailLoads && interstitials.Contains(location);

		public static void cacheInterstitial(CBLocation location)
		{
			if (!FailLoads)
			{
				interstitials.Add(location);
			}
		}

		public static void showInterstitial(CBLocation location)
		{
			if (interstitials.Remove(location))
			{
				Host.Print("[ad] chartboost interstitial shown at " + location);
			}
		}

		public static bool hasRewardedVideo(CBLocation location) => !FailLoads && videos.Contains(location);

		public static void cacheRewardedVideo(CBLocation location)
		{
			if (FailLoads)
			{
				Host.Post(() => didFailToLoadRewardedVideo?.Invoke(location, CBImpressionError.NoAdFound), 1f);
			}
			else
			{
				videos.Add(location);
			}
		}

		public static void showRewardedVideo(CBLocation location)
		{
			if (!videos.Remove(location))
			{
				return;
			}
			Host.Print("[ad] chartboost rewarded video " + (ViewerSkips ? "skipped" : "watched") + " at " + location);
			if (!ViewerSkips)
			{
				didCompleteRewardedVideo?.Invoke(location, 1);
			}
			didDismissRewardedVideo?.Invoke(location);
		}
	}
}
