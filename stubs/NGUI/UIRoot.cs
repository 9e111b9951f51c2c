// Stand-in for NGUI 2.x UIRoot: the top of a UI tree; converts screen pixels to UI units.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	// The enabled roots.
	public static List<UIRoot> list = new List<UIRoot>();

	// Pixel-perfect (one unit a pixel) when automatic, else the UI is manualHeight units tall.
	public bool automatic = true;
	public int manualHeight = 720;

	public float pixelSizeAdjustment
	{
		get { return automatic ? 1f : (float)manualHeight / Screen.height; }
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}
}
