// Stand-ins for the ad plug-ins: Unity Ads (UnityEngine.Advertisements) and the interstitial
// helper. Ads are not rebuilt: nothing is shown; a shown video reports its result through the callback.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }

		public static void Initialize(string appId, bool testMode = false) { isInitialized = true; Debug.Log("[Ads]: initialized " + appId); }
		public static bool IsReady(string zoneId = null) { return isInitialized; }

		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			ShowResult result = isInitialized ? ShowResult.Finished : ShowResult.Failed;
			Debug.Log("[Ads]: video shown (nothing to see): " + result);
			if (options != null && options.resultCallback != null) options.resultCallback(result);
		}
	}
}

public static class InterstitialManager
{
	static bool loaded;

	public static void Prepare(string adUnitId, object listener) { Debug.Log("[Ads]: interstitial unit " + adUnitId); }
	public static void LoadAd() { loaded = true; }
	public static void OpenInterstitial() { Debug.Log("[Ads]: interstitial " + (loaded ? "opened (nothing to see)" : "not loaded")); }
}
