using UnityEngine;

/// <summary>
/// Base of every window tween. Show ends by sending OnShow and Hide by sending OnHide to the
/// window; the base bodies send them at once, subclasses when their tweens end.
/// </summary>
public abstract class ShowHideTweener : MonoBehaviour
{
	public virtual void Show()
	{
		SendMessage("OnShow", SendMessageOptions.DontRequireReceiver);
	}

	public virtual void Hide()
	{
		SendMessage("OnHide", SendMessageOptions.DontRequireReceiver);
	}
}
