// Stand-in for NGUI 2.x UIWidget: the base of the drawn UI parts. Nothing is drawn; a widget holds its
// colour, alpha and depth, and its size is its transform's scale.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth = 0;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	// Rounds the position to whole units. The native sizes are unknown (no art), so the scale stays.
	public void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
	}
}
