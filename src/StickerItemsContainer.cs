/*
 * Lays out the board's quest stickers in a four-column grid and handles selection.
 * Board.fillQuests sets numItems and inits each sticker. Choosing one resets every active
 * sticker's page to the template's page position, lifts the chosen page 30 units with a 0.2 s
 * HOTween, and sends its quest to the ReqItemsContainer.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class StickerItemsContainer : MonoBehaviour 
{
    public StickerItem StickerItem;
    public ReqItemsContainer req;
    const int maxCollumns = 4;
    public float CellWidth = 190;
   	public float CellHeight = 190;
    public List<StickerItem> itemsList = new List<StickerItem>();

    /// <summary>
    /// Works like ReqItemsContainer.numItems: it grows by cloning the template, shrinks by
    /// deactivating, and the getter counts active stickers.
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

    public List<StickerItem> getItems() {
        List<StickerItem> aItems = new List<StickerItem>();
        for (int i = 0; i < itemsList.Count; i++) {
            if (itemsList[i].gameObject.activeSelf)
                aItems.Add(itemsList[i]);
        }
        return aItems;
    }

    void AddNewItem()
    {
        int index = itemsList.Count;
        int row = index / maxCollumns;
        // Index 5 gives row 1, column 1, at local position (190, -190).
        int collumn = index - row * maxCollumns;



        StickerItem newItemObject = Instantiate(StickerItem) as StickerItem;
        newItemObject.transform.parent = this.transform;
        newItemObject.transform.localScale = this.StickerItem.transform.localScale;
        newItemObject.transform.localPosition =
            new Vector3(collumn * CellWidth, row * -CellHeight, 0);
        newItemObject.transform.localRotation = new Quaternion(0, 0, 0, 0);
        // Lets the new sticker's OnPress call choiceItem back on this container.
        newItemObject.cont = this;
        itemsList.Add(newItemObject);
    }

    public void choiceItem(StickerItem pItem) {
        foreach (StickerItem item in getItems()) {
            // Resets first so that only the chosen page ends up raised.
            item.page.localPosition = this.StickerItem.page.localPosition;
        }
        HOTween.To(pItem.page, 0.2f, new TweenParms().Prop("localPosition", pItem.page.localPosition + new Vector3(0, 30, 0)));
		if (pItem.time < 0) {
			req.showQuest(pItem.myQuest);
		}else{
		req.showTimedQuest(pItem.myQuest, pItem.time);}
        // Also sets the static instance's quest, which cancelQuest deletes.
        ReqItemsContainer.instance.myQuest = pItem.myQuest;
    }
}
