// Stand-in for NGUI 2.x UICamera: the UI input camera. It sends nothing itself: the host delivers
// OnPress/OnClick/OnDrag/OnHover to the UI objects and sets these statics while it does.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// The touch or mouse button of the current event: touches count from 0, mouse buttons are -1 to -3.
	public static int currentTouchID = -1;
	// The object under the pointer.
	public static GameObject hoveredObject;

	public static bool IsHighlighted(GameObject go)
	{
		return hoveredObject == go;
	}
}
