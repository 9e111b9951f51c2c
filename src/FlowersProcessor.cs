using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The farm's flowers. Their saved part travels with the profile as it is, and killAll removes
/// the flower objects before another farm is shown.
/// </summary>
public static class FlowersProcessor
{
	public static string serialized = string.Empty;
	public static List<GameObject> flowers = new List<GameObject>();

	public static void killAll()
	{
		foreach (GameObject f in flowers)
			Object.Destroy(f);
		flowers.Clear();
	}
}
