using UnityEngine;

/// <summary>
/// Purchase glue of the Amazon build: the same purchase path as AMListener, under its own instance.
/// </summary>
public class AmazonIAPEventListener : AMListener
{
	public static new AmazonIAPEventListener instance;

	void Awake()
	{
		instance = this;
	}
}
