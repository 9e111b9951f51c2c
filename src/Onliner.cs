using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Requests to the game server at Profile.Server: purchase statistics, gifts and special offers.
/// </summary>
public class Onliner
{
	/// <summary>
	/// Online when a game server is set.
	/// </summary>
	public static bool isOnline
	{
		get { return !string.IsNullOrEmpty(Profile.Server); }
	}

	static WWW get(string path)
	{
		return new WWW(Profile.Server + path);
	}

	/// <summary>
	/// Reports a purchase, "item:price/tag".
	/// </summary>
	public static IEnumerator stat(string msg)
	{
		if (!isOnline)
			yield break;
		WWW w = get("stat?msg=" + Uri.EscapeDataString(msg));
		yield return w;
		if (!string.IsNullOrEmpty(w.error))
			Debug.Log("stat: " + w.error);
	}

	/// <summary>
	/// The gifts waiting for the player: a JSON array of [senderUid, code or "NAME:COUNT"].
	/// </summary>
	public static IEnumerator gifts(downLoadDoneHandler cb)
	{
		WWW w = get("gifts?id=" + Uri.EscapeDataString(WrapperBase.myAcc.FBid));
		yield return w;
		if (string.IsNullOrEmpty(w.error))
			cb(w.text);
	}

	public static IEnumerator getSpecOffers()
	{
		if (!isOnline)
			yield break;
		WWW w = get("offers");
		yield return w;
		if (string.IsNullOrEmpty(w.error))
			SpecialOffer.netOfferLoaded(w.text);
	}
}
