using UnityEngine;

/// <summary>
/// One sale slot of the town shop; a tap on a filled slot takes goods off the sale.
/// </summary>
public class SlotItem : MonoBehaviour
{
	public UISprite icon;
	public UILabel count;
	public string typeName;

	/// <summary>
	/// (null, 0) empties the slot.
	/// </summary>
	public void init(string pTypeName, int pCount)
	{
		typeName = pTypeName;
		bool full = !string.IsNullOrEmpty(pTypeName);
		icon.gameObject.SetActive(full);
		count.gameObject.SetActive(full);
		if (full)
		{
			icon.spriteName = pTypeName;
			count.text = pCount.ToString();
		}
	}

	void OnClick()
	{
		Control.GUIClick = true;
		if (!string.IsNullOrEmpty(typeName))
			TownShop.instance.removeFromSell(typeName);
	}
}
