/*
 * Shows the player's active story quests as a column of pooled QuestListItem rows on the player's
 * own farm, and a lost-items counter on someone else's. init fills the rows from StoryList and
 * subscribes checkAll to item updates; checkAll and zeroProgress arm a one-second timer, and
 * Update then runs CheckStory, which refreshes each row, sorts them and slides them into their new
 * slots. Rows are only deactivated, never destroyed, so noPos carries the order from one sort to
 * the next.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestList : MonoBehaviour {

	public QuestListItem ItemPrefab;
	public GameObject LostObject;
	public float CellHeight = 250f;
	
	List<QuestListItem> Items = new List<QuestListItem>();

	/// <summary>
	/// Setting grows the pool to value rows when needed and shows the first value existing rows,
	/// hiding the rest; e.g. going from 5 rows to 3 hides rows 3 and 4.
	/// </summary>
	private int numItems
	{
		get {  return Items.Count; }
		set
		{
			int itemsBefore = Items.Count;

			if (value > itemsBefore) 
			{				
				for (int i = itemsBefore; i < value; i++)
					AddNewItem();
			}

			for (int i = 0; i < itemsBefore; i++) 
			{
				if (i < value) 
				{
					Items[i].gameObject.SetActive(true);
				}	
				else 
				{					
					Items[i].gameObject.SetActive(false);
				}
			}
		}
	}

	private void AddNewItem()
	{
		float itemsBefore = Items.Count;
		var item = Instantiate(ItemPrefab) as QuestListItem;
		item.transform.parent = transform;
		item.transform.localScale = ItemPrefab.transform.localScale;
		// Row n starts at y = -n * CellHeight, e.g. the third row (n = 2) at -500 with the default
		// 250.
		item.transform.localPosition = new Vector3(0f,itemsBefore * -CellHeight,0f);
		item.noPos = (int)itemsBefore;
		Items.Add(item);
	}

    public List<QuestListItem> getItems()
    {
        List<QuestListItem> mItems = new List<QuestListItem>();
        int n = Items.Count;
        for (int i = 0; i < n; i++)        
            if (Items[i].gameObject.activeSelf)
                mItems.Add(Items[i]);        
        return mItems;
    }


	public void init()
	{
		// Unsubscribing first keeps a single subscription however often init runs.
		PlayerItems.ItemsUpdatedEvent-=checkAll;
		if(Profile.MyFarm)
		{ 
			LostObject.SetActive(false);
			var qList = StoryList.instance.getActiveQuests(StoryQuestType.NONE);
            numItems = qList.Count;
			for (int i = 0; i < qList.Count; i++) 
			{
				Items[i].init(qList[i]);
			}
			PlayerItems.ItemsUpdatedEvent+=checkAll;
		}
		else 
		{ 
			numItems = 0;
			LostObject.SetActive(true);			
            Profile.curFriend.clickLost();
		}
	}
	public UILabel lostLabel;
	public void lost(int cnt) 
	{	
		// A count below one turns off every clicker through Entities.
		if(cnt<1)
			Entities.disableAllClickers();
		lostLabel.text = cnt.ToString();
	}

    private void RunChecking()
    {
        checkTime = 1f;
    }

	/// <summary>
	/// A visible list refreshes through the timer; when it is hidden in the hierarchy but
	/// GUID.instance.naw is active, it refreshes at once if the list object itself is inactive and
	/// through the timer otherwise. With naw inactive nothing happens.
	/// </summary>
	public void checkAll() 
	{ 	
		if(gameObject.activeInHierarchy) 
		{
            RunChecking();
		}
		else 
		{
			if(GUID.instance.naw.gameObject.activeSelf) 
			{
				if(gameObject.activeSelf) 
				{
                    RunChecking();
				}
                else
                {
                    CheckStory();
                }
			} 
		}	
	}
	/// <summary>
	/// чертовначи - отвратительный хак - ставим всем таскам что нет прогресса, а потом присваиваем - сравнивая - есть ли он.
	/// </summary>
	public void zeroProgress() 
    {
		for (int i = 0; i < Items.Count; i++) 
        {
			if(Items[i].quest!=null) 
            {
				// prognum -1 makes the next QuestListItem.check record a fresh baseline instead of
				// flagging progress, so only a later real change raises the flag again.
				Items[i].prognum = -1;
				Items[i].quest.progress = false;
			}
		}
        RunChecking();
	}

	/// <summary>
	/// Active rows go before inactive ones, then higher getState first, then lower noPos; e.g.
	/// states 2 and 1 put the state-2 row on top.
	/// </summary>
	private static int sortByState(QuestListItem i1, QuestListItem i2)
	{						
		if(!i2.gameObject.activeSelf) return i1.gameObject.activeSelf ? -1 : i1.noPos.CompareTo(i2.noPos);
		if(!i1.gameObject.activeSelf) return 1;
		int c1 = i1.quest.getState();
		int c2 = i2.quest.getState();
		if (c1 > c2) 
			return -1;
		else if (c1 < c2) 
			return 1;
		if (i1.noPos < i2.noPos) 
			return -1;
		else if (i1.noPos > i2.noPos)
			return 1;
		else
			return 0;
	}

    /// <summary>
    /// Negative means idle; RunChecking sets one second, and Update counts down and, on crossing
    /// zero, runs CheckStory once and parks the timer at -1.
    /// </summary>
    float checkTime = 0f;
	void Update()
	{
		if(!Profile.MyFarm) return;
		if(checkTime>=0f) 
        {
			checkTime-=Time.deltaTime;			
			if(checkTime<0f)
            {
                checkTime = -1f;
                CheckStory();
			}
		} 
	}

    private void CheckStory()
    {
        if (!Profile.MyFarm) return;

        foreach (var item in Items)
        {
            item.check();
        }
        Items.Sort(sortByState);
        // noPos is rewritten to the sorted index so the next sort breaks ties by the order now on
        // screen.
        for (int i = Items.Count - 1; i >= 0; i--)
        {
            Items[i].noPos = i;
            Items[i].moveTo((int)(i * -CellHeight));
        }    
    }
}
