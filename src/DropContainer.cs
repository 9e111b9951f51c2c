using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Flies an item icon with its "+N" from a world object to the HUD. The container is anchored at
/// the bottom left of the screen, so a screen point times the root's pixel size is a local point.
/// </summary>
public class DropContainer : MonoBehaviour
{
	// Template of the icon: a DropSprite with a UILabel child for the count.
	public DropSprite prefab;
	// Where the icons fly to.
	public Transform target;

	public void DropItem(string itemName, GameObject source, int count)
	{
		DropSprite icon = Instantiate(prefab) as DropSprite;
		icon.transform.parent = transform;
		icon.gameObject.SetActive(true);
		icon.init(itemName);
		UILabel label = icon.GetComponentInChildren<UILabel>();
		if (label)
			label.text = (count > 0 ? "+" : string.Empty) + count;

		Vector3 s = Camera.main.WorldToScreenPoint(source.transform.position);
		icon.transform.localPosition = new Vector3(s.x, s.y, 0f) * UIRoot.list[0].pixelSizeAdjustment;
		HOTween.To(icon.transform, 1f, new TweenParms()
			.Prop("localPosition", transform.InverseTransformPoint(target.position))
			.Ease(EaseType.EaseInBack)
			.OnComplete(() => { Destroy(icon.gameObject); }));
	}
}
