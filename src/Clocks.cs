using UnityEngine;
using System;

/// <summary>
/// Game clock in whole seconds: the real time at start plus the engine's time since start, so
/// every deadline follows the engine's clock.
/// </summary>
public class Clocks
{
	static long startTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - (long)Time.realtimeSinceStartup;

	public static long time
	{
		get { return startTime + (long)Time.realtimeSinceStartup; }
	}

	/// <summary>
	/// "h:mm:ss", or "m:ss" under an hour; e.g. 3725 gives "1:02:05".
	/// </summary>
	public static string secToStr(double seconds)
	{
		long s = Math.Max(0, (long)seconds);
		if (s >= 3600)
			return s / 3600 + ":" + (s / 60 % 60).ToString("00") + ":" + (s % 60).ToString("00");
		return s / 60 + ":" + (s % 60).ToString("00");
	}

	public static string HourTime(int seconds)
	{
		return Language.GetValue("HOURS", (seconds / 3600).ToString());
	}
}
