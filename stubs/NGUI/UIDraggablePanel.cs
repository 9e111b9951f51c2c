// Stand-in for NGUI 2.x UIDraggablePanel: makes a clipped panel scroll when dragged.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	// Drag axes: (1,0,0) scrolls horizontally, (0,1,0) vertically.
	public Vector3 scale = new Vector3(1f, 0f, 0f);

	// Scrolls to the given fraction of the content. Nothing is drawn, so the content has no bounds to
	// scroll through and the panel stays where it is.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
	}
}
