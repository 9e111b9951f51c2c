// Stand-in for NGUI 2.x UIPanel: groups widgets; holds its alpha and clip rectangle (centre x, y, size x, y).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange = Vector4.zero;

	[SerializeField] float mAlpha = 1f;

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}
}
