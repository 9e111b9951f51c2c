/*
 * Daily login bonus window. init picks the reward for Player.BonusDayNo and fills the day cells
 * and a friends bonus. Visible shows the window and re-arms claiming. doGet pays out once,
 * advances the day and hides the window, whose OnHide then opens the rate window.
 */
using System;
using UnityEngine;

public class DailyBonus : MonoBehaviour {
	public RewardItem[] items;
	public ItemPrice[] rewards;
	public UILabel bonusCount;
	public UISprite bonusItem;
	public UILabel bonusText;
	public UILabel title;
	public UILabel topText;
	public UILabel inText;
	public UILabel bottomText;
    public GameObject grownCoin;
    public GameObject grownRuby;
	ItemPrice itm;
    bool canGet = true;
    int friendCount;

	public void init() {
		// Past the last reward the cycle restarts at day 0: with 7 rewards, a BonusDayNo of 7
		// becomes 0.
		if(Player.BonusDayNo >= rewards.Length) {
			Player.BonusDayNo = 0;
		}

		itm = rewards[Player.BonusDayNo];
		title.text = Language.GetValue("RewardWindow", string.Empty, string.Empty);
		topText.text = Language.GetValue("topText", string.Empty, string.Empty);
		inText.text = Language.GetValue("inText", string.Empty, string.Empty);
		bottomText.text = Language.GetValue("bottomText", string.Empty, string.Empty);
		
		for (int i=0; i<items.Length; i++) {
			// Days up to and including today are marked passed; dayNo is 1-based for the label.
			items[i].init(rewards[i], i <= Player.BonusDayNo, i + 1);
		}
        // The friend count is also the number of extra coins doGet pays.
        friendCount = Friends.instance.countReal();
		bonusCount.text = itm.count.ToString();
        bonusText.text = Language.GetValue("FRIENDS_BONUS", "1", friendCount.ToString());
		bonusItem.spriteName = itm.typeName;
		bonusItem.MakePixelPerfect();
        bool grc = (itm.typeName == "coin");
        grownCoin.SetActive(grc);
        grownRuby.SetActive(!grc);
        

	}
	
	public bool Visible {
		get { 
			return gameObject.activeSelf; 
		}
		set {
			ShowHideTweener hider = GetComponent<ShowHideTweener>();
			if (value) {
				// canGet is re-armed each time the window opens, allowing one claim per showing.
				canGet = true;
				Control.Disable();
				gameObject.SetActive(true);
				init();
				if (hider)
					hider.Show();
			} else if (hider)
				hider.Hide();
			else
				OnHide();
		}
	}

	void OnHide() {
		gameObject.SetActive(false);
		Control.Enable();
		GUID.instance.showRateWindow();
	}

	public void doGet() {
        if (canGet)
        {
            NerdFlurry.log("Gameplay - Daily Bonus Claimed", NerdFlurry.num("Day", Player.BonusDayNo + 1) + NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies(), false);
            NerdFlurry.log("Gameplay - Daily Bonus Claimed " + (Player.BonusDayNo + 1).ToString(), NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies(), false);
            // canGet is cleared first, so repeated clicks cannot claim again before the window
            // hides.
            canGet = false;
            // The date is stored as year-month-day text from local time.
            Player.lastBonusDay = DateTime.Now.ToString("yyyy-MM-dd");
            Player.BonusDayNo++;
            PlayerItems.AddItem(itm.typeName, itm.count, GUID.instance.storeObject.gameObject, false, true);
            PlayerItems.AddItem("coin", friendCount, GUID.instance.storeObject.gameObject, false, true);
            Visible = false;
        }
	}
}
