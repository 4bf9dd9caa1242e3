// Stand-in for Unity Ads (rewarded videos): supported, initialized and ready; Show plays the video
// and calls back with NextResult, Finished unless a test chooses Skipped or Failed.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static ShowResult NextResult = ShowResult.Finished;

		public static bool isSupported => true;

		public static bool isInitialized => true;

		public static bool IsReady() => true;

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Host.Print("[ad] unity ads video " + NextResult.ToString().ToLowerInvariant());
			showOptions?.resultCallback?.Invoke(NextResult);
		}
	}
}
