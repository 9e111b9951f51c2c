/*
 * Controls the bank window, which is reached through a static instance set in Start. Showing it
 * blocks game controls, activates the window and fills the item slots with goods whose page
 * matches the current tab. It then logs two analytics events tagged with the static from
 * reference. Purchases go to the Amazon listener or the default store listener, depending on the
 * platform.
 */
using System;
using UnityEngine;

public class BankWindow : MonoBehaviour {
	public BankItemsContainer Items;
	
	public string item = "coin";
	
	public StoreButtonTween rubyTab;
	public StoreButtonTween coinTab;
	public UILabel title;
	public static BankWindow instance;

	public static string from = string.Empty;
	
	public virtualGood buyingItem;
	
	void Start(){
		instance =this;
	}
	
	public void doInit () {
		changeGoods();
	}
	
	public void changeGoods() {
		
		// перезагружаем содержимое банка
		
		int i = 0;
		BankItem[] its = Items.getItems();
		foreach (virtualGood g in BankAssets.virtualGoods) {
			if ( item == g.page) {
				// Slots are filled in goods order, so the goods matching a page must not outnumber
				// the slots from getItems.
				its[i++].init(g);
			}
			
		}
		// Slots left over from a tab with more goods are hidden.
		for (; i < its.Length; i++)
			its[i].gameObject.SetActive(false);
		
		title.text = Language.GetValue("BANK_"+item.ToUpper(),string.Empty,string.Empty);
		NerdFlurry.log ("UI - Bank Opened", NerdFlurry.str("Reference",from) + NerdFlurry.str("Tab",NerdFlurry.inAppName(item))  + NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies() + NerdFlurry.totalTime() + NerdFlurry.levTime() );
		NerdFlurry.log ("UI - Bank Opened " + NerdFlurry.inAppName(item),NerdFlurry.str("Reference",from) + NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies() + NerdFlurry.totalTime() + NerdFlurry.levTime() );
		
	}
	
	
	public void purchase ( string pName) {
		
		if ( Game.platform == PlatformTypes.AMAZON)
		{
			AmazonIAPEventListener.instance.purchase( pName );
		}
		else
		{
			AMListener.instance.purchase(pName);
		}
	}
	
	public bool visible{
		get {
			return this.gameObject.activeSelf;
		}
		set{
			ShowHideTweener t = gameObject.GetComponent<ShowHideTweener>();
			if (value) {
				WrapperBase.instance.checking = true;
				Control.Disable();
				gameObject.SetActive(true);
				doInit();
				if(t)
					t.Show();
			} else {
				// With a tweener, the hide is left to the tweener; without one, OnHide deactivates
				// the window and restores controls at once.
				if(t)
					t.Hide();
				else
					OnHide();
			}
		}
	}
	
	public void TabChange() {
		rubyTab.setStatus(item == "ruby");
		coinTab.setStatus(item == "coin");
	}
	
	void OnHide() {
		WrapperBase.instance.checking = false;
		gameObject.SetActive (false);
		Control.Enable();
	}

	

}
