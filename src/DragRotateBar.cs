using UnityEngine;

/// <summary>
/// The ring that fills under the finger during a long press on the farm; when full, the pressed
/// building can be moved.
/// </summary>
public class DragRotateBar : MonoBehaviour
{
	public static DragRotateBar instance;
	public UIFilledSprite ring;
	public GameObject arrows;
	bool on;

	void Awake()
	{
		instance = this;
	}

	public bool isEnabled
	{
		get { return on; }
	}

	public float progress
	{
		set { ring.fillAmount = value; }
	}

	public void Enabled(bool value)
	{
		if (value && !on)
		{
			ring.fillAmount = 0f;
			arrows.SetActive(true);
		}
		on = value;
		ring.gameObject.SetActive(value);
	}

	public void HideArrows()
	{
		arrows.SetActive(false);
	}

	/// <summary>
	/// Puts the ring at a screen point, in the units of the UI root (anchored bottom left).
	/// </summary>
	public void SetCoord(Vector3 screenPos)
	{
		transform.localPosition = new Vector3(screenPos.x, screenPos.y, 0f) * UIRoot.list[0].pixelSizeAdjustment;
	}
}
