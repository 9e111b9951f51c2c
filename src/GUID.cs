/*
 * Acts as the scene-wide hub for the game's windows and HUD buttons. Awake stores the instance and
 * the static Hint and SeedMenu references, and collects the widgets of the first HideObjectsCount
 * button groups. Many show methods first check Traning.isEnabled for their action, often call
 * Control.instance.closeAllInterfaces, then init a window, set it visible and call
 * Control.Disable; the matching hide methods clear visibility and call Control.Enable. Several
 * unrelated messages reuse buyTerrWND with different content. Button groups in GUIButtons are
 * faded with TweenAlpha or made unclickable by switching their colliders off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using pumpkin.events;
using sosomemore.tapjoy;
using pumpkin.ui;

public class GUID : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; ControlMoveTarget and Game reach the windows through it.
    /// </summary>
    public static GUID instance = null;
    #region Vars
    public Shop shopObject;
    public GameObject storeObject;

    public CarWindow carWindow;
    public DragButton ShopButton;
    public Board boardObject;
    public UIFilledSprite BgFill;
    public DropContainer DropContainer;
    public Hint HintObject;
    public SeedMenuContainer SeedMenuObject;
    public EntityCar Car;
    public StoreInc storeInc;
    public NAWindow naw;
    public QuestWindow questWindow;
    public LUWindow LevelUpWindow;
    public BankWindow Bank;

    public RepairWindow repairWindow;
    public TerrainBuyWindow buyTerrWND;
    public SettingsWindow settingsWindow;
    public TownShop townShopWindow;
    public FriendsMenu friendsMenu;
    public TraningWindow traningWindow;

    public FriendsDragButton friendsButton;
    public StoryWindow storyWind;
    public LastSeed LSWindow;
    public QuestList facedQList;
    public FriendsWindow friendsWindow;
    public RateWindow rateWnd;
    public PresentWindow presents;
    public DailyBonus bonusWindow;
    public CasinoWindow casinoWindow;
    public WharfWindow wharfWindow;
    public WharfRewardWindow wharfRewardWindow;
    public MessageWindow messageWindow;
    #endregion
    /// <summary>
    /// Only the first two groups of GUIButtons are faded and locked by HideButtons and ShowButtons;
    /// Awake needs GUIButtons to hold at least this many entries.
    /// </summary>
    const int HideObjectsCount = 2;
    public static Hint Hint;
    public static SeedMenuContainer SeedMenu;

    private static GameObject sCurrentWindow;

    public GameObject[] GUIButtons;
    public GameObject videoButton;
    /// <summary>
    /// Gathered once in Awake, so widgets added to those groups later are not faded.
    /// </summary>
    List<UIWidget> HideWidgets;
    /// <summary>
    /// Setting true locks every button group and false unlocks every group, including those
    /// HideButtons locked; setting the current value again does nothing.
    /// </summary>
    public bool blackScreen
    {
        get
        {
            return isBlackScreen;
        }
        set
        {
            if(value == isBlackScreen)
                return;
            isBlackScreen = value;
            if(value)
            {
                LockButtons();
            }
            else
            {
                UnlockButtons();
            }
        }
    }

    public static GameObject currentWindow
    {
        get
        {
            return sCurrentWindow;
        }
        set 
        {
            sCurrentWindow = value;
        }
	}

	void Awake()
	{
        SeedMenu = SeedMenuObject;
        Hint = HintObject;
        HideWidgets =  new List<UIWidget>();
        for(int i = 0; i < HideObjectsCount; i++){
            foreach( UIWidget widget in GUIButtons[i].GetComponentsInChildren<UIWidget>()){
                HideWidgets.Add( widget );
            }
        }
		instance = this;
    }
    #region GUI_Methods
    public void openStory(StoryQuest quest)
    {
        if (Traning.isEnabled(EnableAction.QUEST_OPEN))
        {
            Control.instance.closeAllInterfaces();
            storyWind.init(quest);
            storyWind.visible = true;
            Control.Disable();
        }
    }
    public void closeStory()
    {
        storyWind.visible = false;
        Control.Enable();
    }
    public void doSendCar(QuestType pQuest)
    {
        foreach (QuestItem item in pQuest.requiredItems)
        {
            PlayerItems.RemoveItem(item.itemName, item.count, Car.gameObject, "sendCar");
        }
        Car.setQuest(pQuest);
        Traning.changeState(EnableAction.CAR_SEND);
    }
    /// <summary>
    /// Pressing and releasing ShopButton in code opens the shop as a tap would; an empty page name
    /// keeps the shop's current page.
    /// </summary>
    public void OpenShop(string pPageName = "")
    {
        if (Traning.isEnabled(EnableAction.SHOP_OPEN))
        {
            ShopButton.OnPress(true);
            ShopButton.OnPress(false);
            if (pPageName != string.Empty)
                Shop.instance.changePage(pPageName);
        }
    }
    public void CloseShop()
    {
        ShopButton.ClosePanel();
    }
    public void OpenBoard()
    {
        boardObject.visible = true;
        Control.Disable();
    }
    public void CloseBoard()
    {
        boardObject.visible = false;
        Control.Enable();
    }
    public void ShowStore(bool vis)
    {
        if (Traning.isEnabled(EnableAction.STORE_OPEN))
        {
            Store sto = storeObject.GetComponent("Store") as Store;
            sto.visible = vis;
        }
    }
    public void ShowStoreInc()
    {
        ShowStore(false);
        Control.instance.closeAllInterfaces();
        Control.Disable();
        storeInc.visible = true;
    }

    public void HideStoreInc()
    {
        storeInc.visible = false;

        Control.Enable();
    }

    public void HideBank()
    {
        Bank.visible = false;
        Control.Enable();
    }

    /// <summary>
    /// BankWindow.from is static, so the source sticks until the next call; a call while the bank
    /// is already open skips closing other windows and only updates the item and goods or tab.
    /// </summary>
    public void ShowBank(string pItem, bool forceTab, string from)
    {
        if (Traning.isEnabled(EnableAction.BANK_OPEN))
        {
            BankWindow.from = from;
            Bank.item = pItem;
            if (!Bank.visible)
            {
                Control.instance.closeAllInterfaces();
                Bank.visible = true;
            }

            if (forceTab)
                Bank.TabChange();
            else
                Bank.changeGoods();
        }
    }
    /// <summary>
    /// Fades each collected widget from opaque to transparent over half a second and makes the
    /// first two groups unclickable; ShowButtons reverses both.
    /// </summary>
    public void HideButtons( )
    {
      for( int i = HideWidgets.Count, j=0; j < i; j++ ){
        TweenAlpha tween = TweenAlpha.Begin( HideWidgets[j].gameObject, 0.5f, 0.0f );
        tween.from = 1;
      }
      LockButtons(HideObjectsCount);
    }
    public void closeNAW()
    {
        naw.visible = false;
        Control.Enable();
    }
    public void lastSeed(List<string> names)
    {
        LSWindow.init(names);
        LSWindow.visible = true;
        Control.Disable();
    }
    public void lastSeed(List<string> names, EntityBase pEntity,string pState)
    {
        LSWindow.init(names,pEntity, pState);
        LSWindow.visible = true;
        Control.Disable();
    }

    public void closeLastSeed()
    {
        LSWindow.visible = false;
        Control.Enable();
    }
    public void openNAW()
    {
        naw.visible = true;
        Control.Disable();
    }
    /// <summary>
    /// The notEnought overloads differ: the price, terrain and entity-type ones close all other
    /// windows first, while the entity, room and quest ones open the window over whatever is shown.
    /// </summary>
    public void notEnought(ItemPrice[] items,EntityBase es,string pState)
    {
        Control.instance.closeAllInterfaces();
        openNAW();
        naw.init(items, es, pState);
    }
    public void notEnought(closedTerrain terr)
    {
        Control.instance.closeAllInterfaces();
        openNAW();
        naw.init(terr);
    }
    public void notEnought(EntityBase ent)
    {
        openNAW();
        naw.init(ent);
    }
	
	
	public void notEnoughtRoom(EntityBase ent, EntityBase dockState)
	{
		openNAW();
        naw.initRoom(ent, dockState);
	}
	
    /// <summary>
    /// Only coin and ruby shortages lead to the bank, opened with forceTab so TabChange runs; any
    /// other name is only logged.
    /// </summary>
    public void notEnought(string pName, int pCount, string from)
    {
        if (pName == "ruby" || pName == "coin")
            ShowBank(pName, true, from);
        else
            Debug.Log("Not Enought not supported type " + pName);
    }
    /// <summary>
    /// Coroutine: input is given back first, and the bank opens half a second later.
    /// </summary>
    public IEnumerator notEnoughtDelay(string pName, int pCount,string from)
    {
        Control.Enable();
        yield return new WaitForSeconds(0.5f);
        ShowBank(pName, true, from);
    }
    public void notEnought(EntityTypes pType)
    {
        Control.instance.closeAllInterfaces();
        openNAW();
        naw.init(pType);
    }
    public void notEnought(QuestType quest,bool type=false)
    {
        openNAW();
        naw.init(quest, type);
    }

    public void showMobQuest(EntityBase mob)
    {
        if (Traning.isEnabled(EnableAction.MOB_QUEST_OPEN))
        {
            Control.Disable();
            questWindow.init(mob);
            questWindow.visible = true;
        }
    }
    public void hideMobQuest()
    {
        questWindow.visible = false;
        Control.Enable();
    }
    /// <summary>
    /// The quest target is treated as an EntityMOB when it has one and otherwise as an
    /// EntityTourist; clearing es makes a repeated send only log "no entity".
    /// </summary>
    public void sendMob()
    {
        Traning.changeState(EnableAction.MOB_SALE);
        if (questWindow.es)
        {
            if (questWindow.es.gameObject.GetComponent<EntityMOB>() != null)
                questWindow.es.gameObject.GetComponent<EntityMOB>().execQuest(false);
            else
                questWindow.es.gameObject.GetComponent<EntityTourist>().execQuest(false);
            questWindow.es = null;
        }
        else
        {
            Debug.Log("no entity");
        }
        questWindow.visible = false;
        Control.Enable();
    }

    public void showLevelUp()
    {
        facedQList.gameObject.SetActive(false);
        LevelUpWindow.visible = true;
    }

    public void hideLevelUp()
    {
        LevelUpWindow.visible = false;
        // The quest list hidden by showLevelUp comes back only when Traning.changeState returns
        // false.
        if (!Traning.changeState(EnableAction.LEVELUP_HIDE))
            facedQList.gameObject.SetActive(true);
    }

    public void showTerrainWindow(closedTerrain terr)
    {
        if (Traning.isEnabled(EnableAction.TERRAIN_OPEN))
        {
            // For sale with the level reached shows the buy view, or NETerrs when checkElders
            // fails; for sale above the player's level shows the level needed, so a level-10
            // terrain and a level-7 player give NELevel(10); not for sale shows nothing.
            if (Terrains.instance.isForSale[terr.terrainNumber] && Terrains.terrLevels[terr.terrainNumber] <= Player.instance.level)
            {
                if (Terrains.instance.checkElders(terr.terrainNumber))
                {
                    buyTerrWND.init(terr);
                }
                else
                {
                    buyTerrWND.NETerrs();
                }
                buyTerrWND.visible = true;
            }
            else if (Terrains.instance.isForSale[terr.terrainNumber] && Terrains.terrLevels[terr.terrainNumber] > Player.instance.level)
            {
                buyTerrWND.NELevel(Terrains.terrLevels[terr.terrainNumber]);
                buyTerrWND.visible = true;
            }
        }
    }

    public void showRateWindow()
    {
        if (Traning.isEnabled(EnableAction.RATE_OPEN))
        {
            Control.instance.closeAllInterfaces();

            {
                // The rate prompt needs a loaded profile, an online player above level 4 and no
                // earlier request; other windows are closed even when it does not appear.
                if (Profile.loaded && Player.needLike && !RateWindow.wasLikeReq && Onliner.isOnline && Player.instance.level > 4)
                {
                    rateWnd.visible = true;
                    RateWindow.wasLikeReq = true;
                    rateWnd.init(Language.GetValue("RATE_TEXT"), Language.GetValue("RATE_OK"), Player.instance.doRate, null);
                }
            }
        }
    }

    public void showLoadNetProfileWindow(Action pOkFunction, Action pCancelfunction)
    {
        rateWnd.visible = true;
        rateWnd.init(Language.GetValue("PROFILE_LOAD_TEXT"), Language.GetValue("LOAD"), pOkFunction, pCancelfunction);
    }

    public void hideRateWindow()
    {
        rateWnd.visible = false;
    }

    public void message(string pTitle, string pText, string goButtonText = "", string pLink = "")
    {
        // A message can arrive while the preloader still covers the screen, so it is hidden first.
        if (preloader.instance.gameObject.activeSelf)
        {
            preloader.instance.hide();
        }
        Control.instance.closeAllInterfaces();
        buyTerrWND.MSG(pTitle, pText, goButtonText, pLink);
        buyTerrWND.visible = true;
    }

    public void showTerrainWindow(int id)
    {
        // Only the first closedTerrain with a matching number is used; with no match nothing
        // opens.
        if (Traning.isEnabled(EnableAction.TERRAIN_OPEN))
            foreach (closedTerrain item in Terrains.instance.gameObject.GetComponentsInChildren<closedTerrain>())
            {
                if (item.terrainNumber == id)
                {
                    showTerrainWindow(item);
                    return;
                }
            }
    }

    public void hideTerrainWindow(bool act)
    {
        if (act) buyTerrWND.DoIt();
        buyTerrWND.visible = false;
    }

    public void showRepairWindow(EntityBase pEntity, string stateName)
    {
        // Below level 5 no repair window opens and no message is shown.
        if (Player.instance.level < 5)
            return;
        if (pEntity.myBuildingObject)
        {
            Section sct = pEntity.myBuildingObject.GetComponent<Section>();
            // A building whose Section does not allow operation shows the level it needs instead
            // of the repair window.
            if (sct)
                if (!sct.operationEnabled())
                {
                    buyTerrWND.QuartLev(sct.userLevel);
                    buyTerrWND.visible = true;
                    return;
                }
        }
        repairWindow.init(pEntity, stateName);
        repairWindow.visible = true;
    }

    public void DisabledYet(string pName, string pText)
    {
        buyTerrWND.DisabledYeld(pName, pText);
        buyTerrWND.visible = true;
    }

    public void blockWait(int level)
    {
        buyTerrWND.QuartLev(level);
        buyTerrWND.visible = true;
    }
    public void closedBuilding(int level)
    {
        buyTerrWND.BuildLev(level);
        buyTerrWND.visible = true;
    }
    public void hideRepairWindow()
    {
        repairWindow.visible = false;
    }

    public void ShowSettingsWindow(bool OnOff)
    {
        Control.instance.closeAllInterfaces();
        settingsWindow.visible = OnOff;
    }

    public void showTownShop(EntityShop pEntity)
    {
        Control.instance.closeAllInterfaces();
        townShopWindow.init(pEntity);
        townShopWindow.visible = true;
    }

    public void ShowInviteFriends()
    {
        Control.instance.closeAllInterfaces();
        // Three outcomes: a not-ready message, a still-loading message, or the wrapper's invite
        // call with an empty argument.
        if (Friends.notReady)
        {
            message(Language.GetValue("FRIEND_INVITION_TITLE"),
                Language.GetValue("NOT_ENOUGHT_FRIENDS"),
                string.Empty
                );
        }
        else if (Friends.fromSocial)
        {
            message(Language.GetValue("FRIEND_INVITION_TITLE"),
                Language.GetValue("FRIENDS_LOADING"));
        }
        else
        {
            WrapperBase.instance.inviteFriends(string.Empty);
        }
    }
    public void HideInviteFriends()
    {
        friendsWindow.visible = false;
    }

    public void showPresents()
    {
        Control.instance.closeAllInterfaces();
        presents.visible = true;
    }
    public void hidePresents()
    {
        presents.visible = false;
    }

    #region Daily Bonus
    public void showDailyBonusWindow()
    {
        if (Player.instance.level <= 3 || Traning.Active)
            return;
        // Dates in yyyy-MM-dd form sort in date order as strings, so a positive comparison means
        // today is later than the last bonus day.
        if (DateTime.Now.ToString("yyyy-MM-dd").CompareTo(Player.lastBonusDay) > 0 || Player.lastBonusDay == string.Empty)
        {
            string yesterdat = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
            // Unless the last bonus was yesterday, the streak counter starts again from zero.
            if (yesterdat != Player.lastBonusDay)
            {
                Player.BonusDayNo = 0;
            }
            StartCoroutine(showBonus());
        }
    }
    IEnumerator showBonus()
    {
        // Polls twice a second until no window is open, so the bonus window does not appear over
        // another one.
        while (Control.instance.anyWindowOpened())
        {
            yield return new WaitForSeconds(0.5f);
        }
        // Another queued bonus may have been paid while this one waited.
        if (DateTime.Now.ToString("yyyy-MM-dd").CompareTo(Player.lastBonusDay) <= 0)
            yield break;
        bonusWindow.Visible = true;
        bonusWindow.init();
    }
    #endregion
    public void callFriends(bool OnOff)
    {
        // Opening simulates a press and release of friendsButton and closing calls its close
        // directly; both do nothing while training blocks FRIENDS_OPEN.
        if (Traning.isEnabled(EnableAction.FRIENDS_OPEN))
            if (OnOff)
            {
                friendsButton.OnPress(true);
                friendsButton.OnPress(false);
            }
            else
            {
                friendsButton.doClosePanel();
            }


    }



    public void ShowButtons()
    {
        for (int i = HideWidgets.Count, j = 0; j < i; j++)
        {
            TweenAlpha tween = TweenAlpha.Begin(HideWidgets[j].gameObject, 0.5f, 1.0f);
            tween.from = 0;
        }

        UnlockButtons(HideObjectsCount);
    }

    /// <summary>
    /// A count of zero means every group in GUIButtons; colliders are turned off, so the buttons stay
    /// visible but cannot be clicked.
    /// </summary>
    public void LockButtons(int count = 0)
    {
        if (count == 0) count = GUIButtons.Length;
        for (int i = 0; i < count; i++)
        {
            foreach (Collider col in GUIButtons[i].GetComponentsInChildren<Collider>())
            {
                col.enabled = false;
            }
        }
    }

    /// <summary>
    /// Mirror of LockButtons: zero means all groups, otherwise the first count groups get their
    /// colliders on again.
    /// </summary>
    public void UnlockButtons(int count = 0)
    {
        if (count == 0) count = GUIButtons.Length;
        for (int i = 0; i < count; i++)
        {
            foreach (Collider col in GUIButtons[i].GetComponentsInChildren<Collider>())
            {
                col.enabled = true;
            }
        }
    }
    #endregion

    /// <summary>
    /// Starts at zero, so the first resize check broadcasts OnResize for any nonzero screen size.
    /// </summary>
    Vector2 lastScreenSize = Vector2.zero;
    bool isBlackScreen = false;



    /// <summary>
    /// Sends OnResize to this object and its children whenever the screen size differs from the
    /// last check, then records the new size.
    /// </summary>
    private void CheckScreenResized()
    {
        if(lastScreenSize.x != Screen.width || lastScreenSize.y != Screen.height)
        {
            BroadcastMessage("OnResize");
        }

        lastScreenSize.x = Screen.width;
        lastScreenSize.y = Screen.height;
    }


    #region Tapjoy

    private void FinishFadeVideoButton(UITweener tween)
    {
        videoButton.SetActive(false);
    }

    public void SwitchVideoButton(bool isEnable)
    {
    }
    #endregion
}
