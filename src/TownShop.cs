/*
 * A town shop window lets the player fill worker slots with friends and pick item stacks to sell,
 * and from them it works out coin, experience and the hours a sale takes. The window must be
 * opened after init: the visible setter calls prepare, which lays out the worker slots and ends in
 * storeRecount. The add and remove methods edit myEntity.lastSet and then recount. storeRecount
 * sets coinNum, expNum and timeNum, which are later read by addToSell, getQuest and doIt.
 * shopWindowClose hides the window when the training state allows it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class shopWindowClose : MonoBehaviour
{
	/// <summary>
	/// Closes the shop only while training permits the close action, and passes false to
	/// callFriends.
	/// </summary>
	private void OnClick()
	{
		if (Traning.isEnabled(EnableAction.TOWNSHOP_CLOSE, String.Empty))
		{
		TownShop.instance.visible = false;
			GUID.instance.callFriends(false);
		}
	}

}

public class TownShop : MonoBehaviour
{
	public SlotContainer TradeItems;
	public SocialItem[] SocialItems;
	public StoreShopItemsContainer InStore;
	public UILabel shopName;
	public UILabel butText;
	public UILabel workerComment;
	public static TownShop instance;
	public EntityShop myEntity;
	public UILabel time;
	public UILabel coin;
	public UILabel exp;
	
	private Int32 timeNum;
	private float coinNum;
	private Int32 expNum;
	
	public void Awake()
	{
		instance = this;
		// mult is the step used when adding or removing goods, so each click moves one item.
		InStore.mult = 1;
	}
	
	/// <summary>
	/// Must run before the window is shown, because prepare and storeRecount dereference myEntity.
	/// </summary>
	public void init(EntityShop pEntity)
	{
		myEntity = pEntity;
    }
		
	private void prepare()
	{
		UIDraggablePanel panel = InStore.GetComponent<UIDraggablePanel>();
		if(panel)
		{
			panel.SetDragAmount(10, 0, false);
		}

		shopName.text = Language.GetValue(myEntity.name, String.Empty, String.Empty);
		shopName.gameObject.SetActive(!Traning.Active);
		workerComment.gameObject.SetActive(!Traning.Active);
		butText.text = Language.GetValue("STARTSHOP", String.Empty, String.Empty);
		
		// Only the first two social items are moved here: one worker is placed at x -225, two at
		// -370 and -80, and any other count at -515 and -225.
		if (myEntity.workNum == 1)
		{			
			SocialItems[0].transform.localPosition = new Vector3(-225f, 208f, 0f);
		}
		else if (myEntity.workNum == 2)
		{
			SocialItems[0].transform.localPosition = new Vector3(-370f, 208f, 0f);
			SocialItems[1].transform.localPosition = new Vector3(-80f, 208f, 0f);
		}
		else
		{
			SocialItems[0].transform.localPosition = new Vector3(-515f, 208f, 0f);
			SocialItems[1].transform.localPosition = new Vector3(-225f, 208f, 0f);
		}
		
		for (Int32 i = 0; i < SocialItems.Length; i++)
		{
			if (i < myEntity.workNum)
			{
				SocialItems[i].gameObject.SetActive(true);
				// An empty string marks a vacant worker slot; isReady, workersNeeded and addWorker
				// use the same test.
				if(myEntity.workerIDs[i] == String.Empty)
				{			
					SocialItems[i].setEmpty();
				}
				else
				{
					SocialItems[i].setFull(myEntity.workerIDs[i]);
					SocialItems[i].Name.text = Friends.instance.friends[myEntity.workerIDs[i]].Name;
					// This placeholder name is passed through Language; every other friend name is
					// shown as stored.
					if (SocialItems[i].Name.text == "NAME_FERMER")
					{
						SocialItems[i].Name.text = Language.GetValue(SocialItems[i].Name.text, String.Empty, String.Empty);
					}
					SocialItems[i].Face.spriteName = Friends.instance.friends[myEntity.workerIDs[i]].picture;
				}
			}
			else
			{
				SocialItems[i].gameObject.SetActive(false);
			}
		}
				
		if (isReady())
		{
			workerComment.text = Language.GetValue("HAVE_WORKERS", String.Empty, String.Empty);
		}
		else
		{
			// The message depends on how many slots are vacant, while the total workNum is passed
			// into the text.
			if (workersNeeded() == 1)
			{
				workerComment.text = Language.GetValue("NEED_WORKERS_1", myEntity.workNum.ToString(), String.Empty);
			}
			else
			{
				workerComment.text = Language.GetValue("NEED_WORKERS_2", myEntity.workNum.ToString(), String.Empty);
			}
		}
		
		storeRecount();

	}
	
	public void storeRecount()
	{
		Int32 count = 0;
		// Drops entries the player no longer owns and caps counts at the amount owned, so holding
		// 3 with a slot at 5 leaves 5 cut to 3; the i-- keeps the entry that shifts into the
		// removed index from being skipped.
		for (Int32 i = 0; i < myEntity.lastSet.Count; i++)
		{ 
			count = PlayerItems.itemCount(myEntity.lastSet[i].typeName);
			if (count == 0)
			{
				myEntity.lastSet.Remove(myEntity.lastSet[i]);
				i--;
			}
			else
			{
				if (myEntity.lastSet[i].count > count)
				{
					myEntity.lastSet[i].count = count;
				}
			}
		}

        InStore.numItems = myEntity.myGoods.Length;

		List<StoreShopItem> items = InStore.getItems();
		for (Int32 i = 0; i < items.Count; i++)
		{
			items[i].item.spriteName = myEntity.myGoods[i];
			items[i].item.MakePixelPerfect();
				count = PlayerItems.itemCount(myEntity.myGoods[i]);

			if (count > 0)
			{
				// The shown stock excludes what is already placed for sale: owning 10 with 4 in a
				// slot shows 6.
				items[i].count.text = (count - inSlotCount(myEntity.myGoods[i])).ToString();
			}
			else
			{
				items[i].count.text ="0";
			}
		}
						
		// Totals are rebuilt from scratch; coin is price times count times 1.8, so 3 items priced
		// 10 give 54.
		coinNum = 0f;
		expNum = 0;
		for (Int32 i = 0; i < TradeItems.SlotItems.Length; i++)
		{
			if (i < myEntity.lastSet.Count)
			{
				TradeItems.SlotItems[i].init(myEntity.lastSet[i].typeName, myEntity.lastSet[i].count);
				coinNum += QuestTable.ItemPrice(myEntity.lastSet[i].typeName, false) * myEntity.lastSet[i].count * 1.8f;
				expNum += QuestTable.ItemExp(myEntity.lastSet[i].typeName) * myEntity.lastSet[i].count;
			}
			else
			{
				TradeItems.SlotItems[i].init(null, 0);
			}
		}

		// Hours are coin divided by 10 + sqrt(level)*(level-5), rounded up, with at least 6: at
		// level 9 the divisor is 10 + 3*4 = 22, so 220 coin gives 10 hours.
		timeNum = Mathf.CeilToInt(coinNum / (10 + Mathf.Sqrt(Player.instance.level) * (Player.instance.level-5)));
		if (timeNum < 6)
		{
			timeNum = 6;
		}
		coin.text = Mathf.FloorToInt(coinNum).ToString();
		exp.text = expNum.ToString();
		time.text = Language.GetValue("HOURS", timeNum.ToString(), String.Empty);
	}
	
	/// <summary>
	/// Returns the count of the first matching sale entry, or 0 when the item is not placed.
	/// </summary>
	public Int32 inSlotCount(String itemName)
	{
		for (Int32 i = 0; i < myEntity.lastSet.Count; i++)
		{
			if (myEntity.lastSet[i].typeName == itemName)
			{
				return myEntity.lastSet[i].count;
			}		
		}
		return 0;
	}
	
	/// <summary>
	/// True when none of the first workNum worker IDs is empty, which includes workNum 0.
	/// </summary>
	public Boolean isReady()
	{
		for (Int32 i = 0; i < myEntity.workNum; i++)
		{
			if (myEntity.workerIDs[i] == String.Empty)
			{
				return false;
			}
		}
		return true;
	}
	
	public Int32 workersNeeded()
	{
		Int32 i, needed = 0;
		
		for (i = 0; i < myEntity.workNum; i++)
		{
			if (myEntity.workerIDs[i] == String.Empty)
			{
				needed++;
			}
		}

		return needed;
	}
	
	public GameObject getShop()
	{
		if(myEntity != null)
			return myEntity.gameObject; 
		else
			return null;		
	}
	
	/// <summary>
	/// With mode true it only looks an item up; with mode false it appends a zero-count entry while
	/// the list has fewer than six entries, and returns null otherwise.
	/// </summary>
	private ItemPrice getSlot (String itemName, Boolean mode)
	{
		Int32 i;
		for (i = 0; i < myEntity.lastSet.Count; i++)
		{
			if (itemName == myEntity.lastSet[i].typeName)
			{
				return myEntity.lastSet[i];
			}
		}
		if (mode || myEntity.lastSet.Count > 5)
		{
			return null;
		}
		myEntity.lastSet.Add(new ItemPrice(itemName, 0));
		return myEntity.lastSet[myEntity.lastSet.Count - 1];
	}
	
	public void addToSell(String itemName)
	{
		// Adding is refused once the last recount put the sale above 15 hours.
		if (timeNum > 15)
		{
			return;
		}
		
		ItemPrice slot = getSlot(itemName, false);
		if(slot == null)
			return;
		Int32 count = PlayerItems.itemCount(itemName);
		if (count > 0)
		{
			// Adds mult but never more than is owned: owning 5 with 4 placed and mult 10 adds 1.
			slot.count += Mathf.Min(InStore.mult, count - slot.count);
		}
		Traning.changeState(EnableAction.TOWNSHOP_ADD, null);
		storeRecount();
	}
	
	public void removeFromSell(String itemName)
	{
		if (Traning.isEnabled(EnableAction.SHOP_REMOVE, String.Empty))
		{
			ItemPrice slot = getSlot(itemName, true);
			if(slot == null)
				return;
			// If the count does not exceed mult, the whole entry is removed instead of leaving
			// zero or less.
			if (slot.count > InStore.mult)
			{
				slot.count -= InStore.mult;
			}
			else
			{
				myEntity.lastSet.Remove(slot);
			}
			storeRecount();
		}
	}
	
	public void doIt(QuestType newQuest)
	{
		if (myEntity.lastSet.Count < 1)
		{
			return;
		}

		// The recount runs first so that timeNum and lastSet match the current inventory before
		// anything is taken.
		storeRecount();

		// Starts only when the car is idle; otherwise it closes the window and points the camera
		// at the car.
		if (GUID.instance.Car.carState == carStateEnum.IDLE)
		{
			foreach(QuestItem item in newQuest.requiredItems)
			{
			    PlayerItems.RemoveItem(item.itemName, item.count, gameObject, "townShopStart");
			}

			// The timer is in seconds, so 6 hours becomes 21600.
			myEntity.GetStateByName("recipe_1").timer = timeNum * 60 * 60;
			myEntity.ChangeState("recipe_1");
			
			myEntity.currentQuest = newQuest;
			Sections.changed = true;
			Traning.changeState(EnableAction.TOWNSHOP_SELL, null);
			GUID.instance.Car.setQuest(newQuest, carDestEnum.SHOP_PRODUCT);
		}
		else
		{
			visible = false;
			IsoCameraMove.SetTarget(GUID.instance.Car.gameObject, false, false);
		}
	}
	
	public QuestType getQuest()
	{
		if(myEntity == null)
			return null;
		// The rewards use coinNum and expNum from the latest storeRecount, so they reflect
		// whatever was last recounted.
		QuestType quest = new QuestType(String.Empty, myEntity.name);
		for (Int32 i = 0; i < myEntity.lastSet.Count; i++)
		{
			quest.requiredItems.Add(new QuestItem(myEntity.lastSet[i].typeName, myEntity.lastSet[i].count));
		}
		quest.rewardItems.Add(new QuestItem("coin", Mathf.FloorToInt(coinNum)));
		quest.rewardItems.Add(new QuestItem("experience", expNum));
		return quest;
	}

	public Boolean visible
	{
		get{ return gameObject.activeSelf; }
		set
		{
			// Showing disables Control, activates the object, refreshes it and plays the tween.
			// Hiding plays the tween, or calls OnHide directly when there is no tweener.
			ShowHideTweener tweener = GetComponent<ShowHideTweener>();
			if (value)
			{
				Control.Disable();
				gameObject.SetActive(true);
				prepare();
				if (tweener)
				{
					tweener.Show();
				}
			}
			else if (tweener)
			{
				tweener.Hide();
			}
			else
			{
				OnHide();
			}
		}
	}
	
	private void OnShow()
	{
		Traning.changeState(EnableAction.TOWNSHOP_SHOW, null);
	}
	
	private void OnHide()
	{
		gameObject.SetActive(false);
		Control.Enable();
	}
	
	public void addWorker(Friend friend)
	{
		// Nothing happens when every slot is filled. A friend who is already working elsewhere
		// costs 25 rubies per existing job, so with works 2 the cost is 50.
		if (isReady())
		{
			return;
		}

		Traning.changeState(EnableAction.TOWNSHOP_ADDWORKER, null);
		for (Int32 i = 0; i < myEntity.workNum; i++)
		{
			if (myEntity.workerIDs[i] == String.Empty)
			{
				try
				{
					// Logging is wrapped in a try block so that a failure only writes an error,
					// and the friend is still assigned.
					NerdFlurry.log("Social - Assign Friend", NerdFlurry.str("Building ID", name) + NerdFlurry.userCoins() + NerdFlurry.userRubies() + NerdFlurry.totalTime() + NerdFlurry.levTime(), false);
				} 
				catch
				{
					Debug.LogError("error log assign friend");
				}

				if (friend.works > 0)
				{
					PlayerItems.RemoveItem("ruby", friend.works * 25, gameObject, "add worker");
				}

				myEntity.workerIDs[i] = friend.FBid;
				++friend.works;
				Sections.changed = true;
				break;
			}
			
		}

		prepare();
		
		// The friends list closes once every slot is filled; otherwise it is rebuilt for the next
		// pick.
		if (isReady())
		{
			GUID.instance.callFriends(false);
		}
		else
		{
			GUID.instance.friendsMenu.friendsContainer.init();
		}
	}

	public void resetWorkers()
	{
		// Each social item receives setFull(null), regardless of workNum.
		for (Int32 i = 0; i < SocialItems.Length; i++)
		{
			SocialItems[i].setFull(null);
		}
	}

}
