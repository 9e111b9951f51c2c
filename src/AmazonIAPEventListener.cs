using UnityEngine;

/// <summary>
/// Purchase glue of the Amazon build: starts the purchase at the billing store and credits the pack
/// only once the store says it is paid.
/// </summary>
public class AmazonIAPEventListener : MonoBehaviour
{
	public static AmazonIAPEventListener instance;

	void Awake()
	{
		instance = this;
	}

	public void purchase(string sku)
	{
		BillingStore.purchase(sku, PlayerItems.purchase, failed);
	}

	void failed(string sku, string error)
	{
		Debug.Log("purchase of " + sku + " failed: " + error);
	}
}
