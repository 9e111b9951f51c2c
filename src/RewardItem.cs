/*
 * Fills one day cell of the daily bonus: the reward count and sprite, a localized day label with
 * its number, and a check mark once the day has passed.
 */
using UnityEngine;

public class RewardItem : MonoBehaviour {
	public UILabel ItemCount;
	public UISprite itemSprite;
	public UILabel dayName;
	public UISprite OkIcon;
	
	public void init(ItemPrice price, bool passed, int dayNo) {
		OkIcon.gameObject.SetActive(passed);
		ItemCount.text = price.count.ToString();
		itemSprite.spriteName = price.typeName;
		itemSprite.MakePixelPerfect();
		dayName.text = Language.GetValue("stday", dayNo.ToString(), string.Empty);
	}
	
}
