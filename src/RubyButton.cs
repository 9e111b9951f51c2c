using UnityEngine;

/// <summary>
/// A "pay N rubies" button. With an item set it charges the price before raising ClickEvent;
/// a caller that charges by itself passes an empty item.
/// </summary>
public class RubyButton : MonoBehaviour
{
	public UILabel label;
	public string item = string.Empty;
	public int count;
	public int price;
	public event ClickHandler ClickEvent;

	public void init(string pItem, int pCount, int pPrice)
	{
		item = pItem;
		count = pCount;
		price = pPrice;
		label.text = price.ToString();
	}

	void OnClick()
	{
		if (item != string.Empty)
		{
			int rubies = PlayerItems.itemCount(PlayerItems.rubyName);
			if (rubies < price)
			{
				GUID.instance.notEnought(PlayerItems.rubyName, price - rubies, item);
				return;
			}
			PlayerItems.RemoveItem(PlayerItems.rubyName, price, null, item);
		}
		if (ClickEvent != null)
			ClickEvent();
	}
}
