/*
 * Shows the level-up window. Setting it visible grants the current level's bonus items, plus one
 * ruby when the social connection is valid. It then fills the labels and item slots through init
 * and plays the ShowHideTweener show animation. Hiding it either posts the new level to the social
 * wrapper, when the share box is ticked, or posts the score. It then plays the hide animation,
 * whose completion sends OnHide. Without a tweener, OnHide is called directly and closes
 * interfaces, reports the level-up to Player and re-enables Control.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class LUWindow : MonoBehaviour
{
    public LUItemsContainer cont;
    public UILabel levelName;
    public UILabel coinBonus, rubyBonus;
    public UICheckbox checker;
    public GameObject loginButton;

    public UILabel congrats;
    public UILabel reward;
    public UILabel share;
    public UILabel newstuff;
    public UILabel connect;
    public UILabel close;

    /// <summary>
    /// The getter reads the GameObject's active flag. Each set to true grants the bonuses again, so
    /// setting it true twice grants them twice.
    /// </summary>
    public bool visible {
        get
        {
            return gameObject.activeSelf;
        }
        set
        {
            ShowHideTweener st = GetComponent<ShowHideTweener>();
            if (value)
            {
                NGUITools.SetActive(gameObject, true);
                // Input stays disabled until OnHide re-enables it, so every show must be followed
                // by a hide that reaches OnHide.
                Control.Disable();

                // bonuses
                foreach (ItemPrice i in PlayerExperience.getBonus(Player.instance.level))
                    PlayerItems.AddItem(i.typeName, i.count, null, false, true);

                // Social bonus
                if (WrapperBase.instance.connectionValid())
                    PlayerItems.AddItem(PlayerItems.rubyName, 1, null, false, true);

                init();

                if (st)
                    st.Show();
            }
            else
            {
                // A ticked share box posts the level story built from localized texts; otherwise
                // only the score is posted.
                if (checker != null && checker.isChecked){
                    WrapperBase.instance.doPost(
                        "new level",
                        Language.GetValue("POST_NEW_LEVEL", Player.instance.level.ToString()),
                        Language.GetValue("PICTURE_LEVEL"),
                        Language.GetValue("LINK_LEVEL"),
                        Language.GetValue("LINK_LEVEL_NAME"),
                        Language.GetValue("LINK_LEVEL_CAPTION"),
                        Language.GetValue("LINK_LEVEL_DESCRIPTION"));
                }else{
                    WrapperBase.instance.PostScore();
                }

                if (st)
                    st.Hide();
                else
                    OnHide();
            }
        }
    }

    public void init() {
        levelName.text = Language.GetValue("NEW_LEVEL", Player.instance.level.ToString());
        congrats.text = Language.GetValue("CONGR");
        reward.text = Language.GetValue("LVL_REW");
        share.text = Language.GetValue("SHARE");
        newstuff.text = Language.GetValue("NEW_STUFF");
        connect.text = Language.GetValue("CONNECT_LVL");
        close.text = Language.GetValue("LVL_CLOSE");
        // count cont
        Dictionary<string, int> newGoods = ShopTable.nowAvail(Player.instance.level);
        List<string> newProduction = Entities.getNewProduction(Player.instance.level);
        // Slot count is the number of newly available shop goods plus new production for this
        // level. For example, 2 goods and 1 product give 3 slots, which getItems below reads back.
        cont.numItems = newGoods.Count + newProduction.Count;
        // FB
        if (WrapperBase.instance.connectionValid()){
            loginButton.SetActive(false);
            // Connected players above level 4 get the share box ticked by default; those at level
            // 4 or below start unticked.
            if (Player.instance.level > 4) checker.isChecked = true;
            else checker.isChecked = false;
            checker.gameObject.SetActive(true);
            // When the share box replaces the login button, the item container sits at y 45.5;
            // otherwise it sits at -30. In both cases z is forced to -5.
            cont.transform.localPosition = new Vector3(cont.transform.localPosition.x, 45.5f, -5);
        }else{
            loginButton.SetActive(true);
            checker.startsChecked = false;
            checker.gameObject.SetActive(false);
            cont.transform.localPosition = new Vector3(cont.transform.localPosition.x, -30f, -5);
        }
        // items
        List<LUItem> items = cont.getItems();
        // The labels are reset first so that a level with no coin or ruby entry shows "0" (the
        // ruby label the social ruby when connected) and not the previous level's value.
        coinBonus.text = "0";
        rubyBonus.text = WrapperBase.instance.connectionValid() ? "+1" : "0";
        foreach (ItemPrice i in PlayerExperience.getBonus(Player.instance.level))
        {
            if (i.typeName == PlayerItems.coinName)
                coinBonus.text = "+" + i.count;
            // The ruby label includes the extra social ruby granted in visible. For example, a
            // level bonus of 2 rubies shows "+3" when connected and "+2" when not.
            if (i.typeName == PlayerItems.rubyName)
                if (WrapperBase.instance.connectionValid()) rubyBonus.text = "+" + (i.count+1);
                else rubyBonus.text = "+" + i.count;
        }
        int index = 0;
        foreach (KeyValuePair<string, int> pair in newGoods) {
            // Shop goods fill the slots from index 0 with no bounds check; they rely on numItems
            // having produced at least newGoods.Count items.
            items[index++].init(pair.Key, pair.Value);
            Achives.RegisterEvent(pair.Key, AchieveType.UNLOCK, pair.Value);
        }
        // Production fills the slots after the goods, and its unlocks are registered only while
        // free slots remain.
        foreach (string product in newProduction){
            if (items.Count > index) {
                items[index++].init(product, 0);
                Achives.RegisterEvent(product, AchieveType.UNLOCK, 1);
            }
        }
    }

    /// <summary>
    /// Reached via SendMessage when the tweener's hide completes, or directly from visible.
    /// closeAllInterfaces and wasLevelUp run every time. Only an active window is deactivated,
    /// which also refreshes facedQList and re-enables Control.
    /// </summary>
    void OnHide() {
        Control.instance.closeAllInterfaces();
        Player.wasLevelUp();
        if (gameObject.activeSelf) {
            gameObject.SetActive(false);
            GUID.instance.facedQList.init();
            Control.Enable();
        }
    }
}
