/*
 * Shows the selected quest's details: a grid of required items, reward icons and counts, the
 * special drop chance and an optional time. StickerItemsContainer.choiceItem calls showQuest or
 * showTimedQuest. The grid grows by cloning the ReqItem template and shrinks only by deactivating
 * entries. cancelQuest removes myQuest from Quests, refills the list, then refreshes the desk and
 * the board.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ReqItemsContainer : MonoBehaviour 
{
    public ReqItem ReqItem;	
    public static ReqItemsContainer instance;
    public UISprite[] rewardIcons;
    public UISprite timeIcon;
    public UILabel[] rewLabels;
    public UILabel timeLabel;
    public GameObject OkButton;
    public GameObject CancelButton;
    public QuestType myQuest;
    public UILabel label;
    const int maxCollumns = 3;
    public float CellWidth = 190;
   	public float CellHeight = 190;
    List<ReqItem> itemsList = new List<ReqItem>();

    void Awake() {
        instance = this;
    }
	
	/// <summary>
	/// The setter first creates any missing entries, then toggles the existing ones; the getter
	/// counts the active ones. For example, with 2 entries, setting 4 adds 2, and setting 1
	/// deactivates entry 1.
	/// </summary>
	public int numItems
	{
		set
		{
			int count = itemsList.Count;
			if (value > count)
			{
				for (int i = count; i < value; i ++)
				{
					AddNewItem();
				}
			}
			
			for (int i = 0; i < count; i++)
			{
				if (i < value)
					itemsList[i].gameObject.SetActive(true);
				else
					itemsList[i].gameObject.SetActive(false);
			}
		}
		
		get
		{
            return getItems().Count;
		}
	}


    public List<ReqItem> getItems() {
        List<ReqItem> aItems = new List<ReqItem>();
        for (int i = 0; i < itemsList.Count; i++) {
            if (itemsList[i].gameObject.activeSelf)
                aItems.Add(itemsList[i]);
        }
        return aItems;
    }

    void AddNewItem()
    {
        int index = itemsList.Count;
        // Fills rows of three left to right: index 4 gives row 1, column 1, at local position
        // (190, -190).
        int row = index / maxCollumns;
        int collumn = index - row * maxCollumns;
        	
        ReqItem newItemObject = Instantiate(ReqItem) as ReqItem;
        newItemObject.transform.parent = this.transform;
        newItemObject.transform.localScale = this.ReqItem.transform.localScale;
        newItemObject.transform.localPosition =
            new Vector3(collumn * CellWidth, row * -CellHeight, 0);
        newItemObject.transform.localRotation = new Quaternion(0,0,0,0);
        itemsList.Add(newItemObject);
    }

    public void showTimedQuest(QuestType pQuest, int time) {
        timeIcon.spriteName = "but_ico_time";
        // The time icon and label are set before showQuest, which leaves them unchanged.
        timeLabel.text = Clocks.HourTime(time);
        showQuest(pQuest);
    }
    public void showQuest(QuestType pQuest) {
        myQuest = pQuest;
        numItems = pQuest.requiredItems.Count;
        // The loop leaves out the last reward slot; rewLabels[2] below gets the special drop
        // chance instead.
        for (int i = 0; i < rewardIcons.Length-1; i++) {
            if (i < pQuest.rewardItems.Count) {
                NGUITools.SetActive(rewardIcons[i].gameObject, true);
                NGUITools.SetActive(rewLabels[i].gameObject, true);
                rewardIcons[i].spriteName = pQuest.rewardItems[i].itemName;
                rewLabels[i].text = pQuest.rewardItems[i].count + "";
            } else {
                NGUITools.SetActive(rewardIcons[i].gameObject, false);
                NGUITools.SetActive(rewLabels[i].gameObject, false);
            }
            
        }
        // The cast truncates, so a chance of 0.257 shows as "25 %".
        rewLabels[2].text = ((int)(GUID.instance.Car.GetSpecialDropChance(GUID.instance.Car.carLevel) * 100)) + " %";
        List<ReqItem> aItems = getItems();
        // Required items map by index onto the active entries, whose count numItems matched above.
        for (int i = 0; i < aItems.Count; i++) {
            aItems[i].init(pQuest.requiredItems[i]);
        }
        if (CancelButton != null) {
            // A quest that is on its way cannot be cancelled from here, so the button is hidden.
            NGUITools.SetActive(CancelButton, !pQuest.onWay);
        }
        if (label != null) 
            label.text = pQuest.localeBuilding();
    }

    public void cancelQuest() {
        Quests.delQuest(myQuest);
        Quests.fillQuests();
        DeskBuilding.instance.check();
        // Showing the board again refills its stickers and reselects one after the deletion.
        Board.instance.visible = true;
    }
}
