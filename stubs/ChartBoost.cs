// Stand-in for the ad service's plug-in (ChartBoost for Android). No ad is ever shown: an
// interstitial fails to load, and the more-games page opens and closes at once with nothing to
// show. Each call is logged.
using System;
using UnityEngine;

public static class ChartBoostAndroid
{
	public static void init(string appId, string appSignature)
	{
		Debug.Log("ChartBoostAndroid.init");
	}

	public static void cacheInterstitial()
	{
		Debug.Log("ChartBoostAndroid.cacheInterstitial");
	}

	public static void cacheMoreApps()
	{
		Debug.Log("ChartBoostAndroid.cacheMoreApps");
	}

	public static void showInterstitial(string location)
	{
		Debug.Log("ChartBoostAndroid.showInterstitial");
		ChartBoostAndroidManager.FailToLoadInterstitial(location);
	}

	public static void showMoreApps()
	{
		Debug.Log("ChartBoostAndroid.showMoreApps");
		ChartBoostAndroidManager.ShowAndCloseMoreApps();
	}
}

public static class ChartBoostAndroidManager
{
	public static event Action didShowMoreAppsEvent;
	public static event Action didCloseMoreAppsEvent;
	// No interstitial is ever shown, so these two are never raised.
#pragma warning disable CS0067
	public static event Action<string> didShowInterstitialEvent;
	public static event Action<string> didFinishInterstitialEvent;
#pragma warning restore CS0067
	public static event Action<string> didFailToLoadInterstitialEvent;

	internal static void FailToLoadInterstitial(string location)
	{
		if (didFailToLoadInterstitialEvent != null)
			didFailToLoadInterstitialEvent(location);
	}

	internal static void ShowAndCloseMoreApps()
	{
		if (didShowMoreAppsEvent != null)
			didShowMoreAppsEvent();
		if (didCloseMoreAppsEvent != null)
			didCloseMoreAppsEvent();
	}
}
