/*
 * Fills one pre-built special-offer slot from a virtual good. It shows the main currency and
 * count, an optional second currency joined by a plus sign, the localized price, optional ex-price
 * and ex-count labels, and bonus icons placed into the fixed bonuses array. A pack already in the
 * profile's bought list is dimmed to half alpha, and its collider is turned off so it ignores
 * clicks. Clicking starts the purchase through SpecialOffer.
 */
using System;
using UnityEngine;

public class SpecialItem : MonoBehaviour {
	public virtualGood myGood;
	public int mult;
	
	public UILabel count;
	public UILabel count2; // for item2
	public UILabel price;
	public UISprite currency;
	public UISprite currency2; // for item2
	
	public BankBonus[] bonuses;
	public UILabel BonusLabel;
	
	public UILabel exPrice;
	public UILabel exCount;
	
	public UISprite plus;
	
	public void init(  virtualGood good ) {
		gameObject.SetActive( true );
		myGood = good;
		currency.spriteName = good.item;
		currency.MakePixelPerfect();
		count.text = good.count.ToString();
		price.text =  Language.GetValue("MONEY"+BankAssets.suffix,good.price.ToString(),good.OkPrice.ToString());
		
		if (exPrice != null)
			exPrice.text = good.exPrice.ToString();
		
		if (exCount != null)
			exCount.text = myGood.count2;
		
		if (currency2 != null) {
			// With no second item, the main currency and count move to x = -216. With one, they
			// shift to -392 to make room beside the second currency.
			if (good.item2 == string.Empty) {
				currency2.gameObject.SetActive(false);
				currency.gameObject.transform.localPosition = new Vector3(-216,currency.gameObject.transform.localPosition.y,0);
				count.gameObject.transform.localPosition = new Vector3(-216,count.gameObject.transform.localPosition.y,0);
				if (count2 != null)
					count2.gameObject.SetActive(false);
				
				if (plus != null)
					plus.gameObject.SetActive(false);
			} else {
				currency.gameObject.transform.localPosition = new Vector3(-392,currency.gameObject.transform.localPosition.y,0);
				count.gameObject.transform.localPosition = new Vector3(-392,count.gameObject.transform.localPosition.y,0);
				currency2.spriteName = good.item2;
				currency2.MakePixelPerfect();
				currency2.gameObject.SetActive(true);
				if (plus != null)
					plus.gameObject.SetActive(true);
			}
		}
		
		if (count2 != null)
			count2.text = myGood.count2;
		
		BonusLabel.text = Language.GetValue("MEGA_BONUS","","");
			int i = 0;
						
			foreach (virtualBonus b in good.bonuses) {
				// Ruby and coin bonuses are skipped, and bonuses beyond the fixed slots are
				// dropped; unused slots keep whatever they showed before.
				if ( b.name != "ruby" && b.name  != "coin" && bonuses.Length>i) {
					bonuses[i++].init (b);
				}
			}
		
		// Padding both strings with spaces makes this a whole-tag match, so the tag pack1 does not
		// match a bought list holding pack10.
		if ((" "+Profile.Buyed()+" ").Contains(" "+myGood.tag+" ")) {
			collider.enabled = false;
			setAlpha(0.5f);
		} else {
			collider.enabled = true;
			setAlpha(1f);
		}
	}
	
	private void setAlpha( float alpha ) {
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) {
			panel.alpha = alpha;
		}
		UIPanel[] panels = GetComponentsInChildren<UIPanel>();
		foreach(UIPanel p in panels) {
			p.alpha = alpha;
		}
	}
	
	private void OnClick() {
		Debug.Log( "Buying " + myGood.tag + " pack");

		GUID.instance.Bank.buyingItem = myGood;
		SpecialOffer.instance.purchase(myGood.tag);
		
	}
}
