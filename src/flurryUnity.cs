/*
 * Wraps Flurry analytics on Android as a scene singleton. initFlurry starts a session once, and
 * logEvent records events only after that. Quitting the application ends the session, releases the
 * cached Java class handle and clears the singleton. The Java class is created on first use and
 * shared statically.
 */
using UnityEngine;

public class flurryUnity : monoSingleton<flurryUnity> {

	private enum flurryLogLevel
	{
		None = 0,
		CricticalOnly = 1,
		Debug = 2,
		All = 3,
	}

	/// <summary>
	/// Looked up by the ordinal of the value logEvent returns.
	/// </summary>
	private static readonly string[] eventResultNames =
	{
		"Failed",
		"Recorded",
		"UniqueCountExceeded",
		"ParamsCountExceeded",
		"LogCountExceeded",
		"LoggingDelayed",
		"AnalyticsDisabled"
	};

	private bool isInitialized;

	private static AndroidJavaClass nativeFlurry;

	private static AndroidJavaClass FlurryAgent
	{
		get
		{
			if(nativeFlurry == null)
			{
				nativeFlurry = new AndroidJavaClass("com.flurry.android.FlurryAgent");
			}
			return nativeFlurry;
		}
	}

	public void initFlurry()
	{
		if(isInitialized)
		{
			return;
		}
		// Set before the native calls, so a second call returns early even if those calls throw.
		isInitialized = true;
		using(AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				FlurryAgent.CallStatic("setLogEnabled", true);
				FlurryAgent.CallStatic("setLogEvents", true);
				FlurryAgent.CallStatic("init", activity, "YOUR_FLURRY_API_KEY");
				FlurryAgent.CallStatic("onStartSession", activity);
			}
		}
	}

	void OnApplicationQuit()
	{
		flurryOnEndSession();
		disposeResources();
	}

	private void disposeResources()
	{
		if(nativeFlurry != null)
		{
			nativeFlurry.Dispose();
		}
		// Cleared so the next FlurryAgent access builds a fresh handle.
		nativeFlurry = null;
		destroySelf();
	}

	private void flurryOnEndSession()
	{
		if(!isInitialized)
		{
			return;
		}
		using(AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				FlurryAgent.CallStatic("onEndSession", activity);
			}
		}
	}

	public void logEvent(string eventIdentifier)
	{
		if(!isInitialized)
		{
			return;
		}
		using(AndroidJavaObject result = FlurryAgent.CallStatic<AndroidJavaObject>("logEvent", eventIdentifier))
		{
			if(Debug.isDebugBuild)
			{
				int ordinal = result.Call<int>("ordinal");
				// Ordinals outside these seven names are not logged.
				if(ordinal >= 0 && ordinal < eventResultNames.Length)
				{
					Debug.Log("Flurry Returned : " + eventResultNames[ordinal]);
				}
			}
		}
	}

}
