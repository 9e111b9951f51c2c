// Stand-in for the Tapjoy ads plug-in (TapjoyPlugin, TapjoyEvent, namespace sosomemore.tapjoy).
// No ad is available and no points are earned, unless a test grants points with TestGrantPoints.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class TapjoyPlugin
{
	public static event Action<TapjoyViewType> viewClosed;
	public static event Action<int> getTapPointsSucceeded;
	public static event Action<int> spendTapPointsSucceeded;
	public static event Action videoAdCompleted;

	static int points;
	static bool adReady;

	// Test hook: the next full-screen ad is shown and closed, and earns the given points.
	public static void TestGrantPoints(int granted)
	{
		adReady = true;
		points += granted;
	}

	public static void EnableLogging(bool enable)
	{
	}

	public static void RequestTapjoyConnect(string appId, string secretKey)
	{
		Debug.Log("Tapjoy: connect " + appId);
	}

	public static void RequestTapjoyConnect(string appId, string secretKey, Dictionary<string, string> flags)
	{
		RequestTapjoyConnect(appId, secretKey);
	}

	public static void GetFullScreenAd()
	{
	}

	public static void ShowFullScreenAd()
	{
		if (!adReady)
		{
			Debug.Log("Tapjoy: no full-screen ad available");
			return;
		}
		adReady = false;
		Debug.Log("Tapjoy: full-screen ad shown and closed");
		if (viewClosed != null)
			viewClosed(TapjoyViewType.FULL_SCREEN_AD);
	}

	public static void GetTapPoints()
	{
		if (getTapPointsSucceeded != null)
			getTapPointsSucceeded(points);
	}

	// Answers with the balance left after spending.
	public static void SpendTapPoints(int amount)
	{
		points -= Math.Min(amount, points);
		if (spendTapPointsSucceeded != null)
			spendTapPointsSucceeded(points);
	}
}

// Needed by the game's ITapjoyEvent; nothing of it is called.
public class TapjoyEvent
{
}

namespace sosomemore.tapjoy
{
}
