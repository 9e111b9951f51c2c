/*
 * Callers join fragments from str and num, including the level, coin, ruby and time helpers, into
 * one string. log splits that string on '|' into the dictionary sent to the Flurry agent.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Analytics: events with parameters built from "key=value|" fragments, handed to Flurry.
/// </summary>
public class NerdFlurry
{
	public static void log(string evt, string pars, bool timed = false)
	{
		Dictionary<string, string> p = new Dictionary<string, string>();
		foreach (string f in pars.Split('|'))
		{
			int eq = f.IndexOf('=');
			// A fragment with no '=' or starting with one is dropped, including the empty piece
			// after the final '|'. Only the first '=' splits, so "a=b=c" gives a -> "b=c", and a
			// repeated key keeps its last value.
			if (eq > 0)
				p[f.Substring(0, eq)] = f.Substring(eq + 1);
		}
		VelriLix.Flurry.FlurryAgent.logEvent(evt, p, timed);
	}

	public static void EndTimedEvent(string evt)
	{
		VelriLix.Flurry.FlurryAgent.endTimedEvent(evt);
	}

	public static string str(string key, string val)
	{
		return key + "=" + val + "|";
	}

	public static string num(string key, int val)
	{
		return str(key, val.ToString());
	}

	public static string inAppName(string item)
	{
		if (item == PlayerItems.rubyName)
			return "Rubies";
		if (item == PlayerItems.coinName)
			return "Coins";
		return item;
	}

	public static string userLevel()
	{
		return num("Level", Player.instance.level);
	}

	public static string userCoins()
	{
		return num("Coins", PlayerItems.itemCount(PlayerItems.coinName));
	}

	public static string userRubies()
	{
		return num("Rubies", PlayerItems.itemCount(PlayerItems.rubyName));
	}

	/// <summary>
	/// Minutes since the profile was made.
	/// </summary>
	public static string totalTime()
	{
		// Both times are in seconds, so 150 s gives 2 minutes after the cast rounds down.
		return num("Total Minutes", (int)((Clocks.time - Player.created) / 60));
	}

	/// <summary>
	/// Minutes since the current level was reached.
	/// </summary>
	public static string levTime()
	{
		return num("Level Minutes", (int)((Clocks.time - Player.levelTime) / 60));
	}
}
