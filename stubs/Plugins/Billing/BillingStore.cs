// Stands in for the app store's billing service (in-app purchases of the bank packs). Nothing is
// charged here: a purchase is answered unpaid (failed) unless a test has called PayNext for that
// SKU first; each PayNext pays one purchase.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class BillingStore
{
	static List<string> paid = new List<string>();

	/// <summary>
	/// Test hook: the next purchase of sku is answered as paid.
	/// </summary>
	public static void PayNext(string sku)
	{
		paid.Add(sku);
	}

	public static void purchase(string sku, Action<string> onPaid, Action<string, string> onFailed)
	{
		Debug.Log("billing: purchase " + sku);
		if (paid.Remove(sku))
			onPaid(sku);
		else
			onFailed(sku, "not paid");
	}
}
