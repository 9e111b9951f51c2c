using UnityEngine;

public class ChestItem : MonoBehaviour {
	/// <summary>
	/// Shows the item count, with the checkmark shown only when pActivated is set.
	/// </summary>
	public UILabel label;	// counter label
	public UISprite sprite;	// item sprite
	public UISprite checker;// does this item avaiable

	public void init (ItemPrice pItem, bool pActivated) {
		sprite.spriteName = pItem.typeName;
		sprite.MakePixelPerfect();
		label.text = pItem.count.ToString();
		checker.gameObject.SetActive(pActivated);
	}
}
