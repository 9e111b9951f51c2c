/*
 * Keeps a pool of IncItem copies under this object. Setting numItems grows the pool as needed,
 * activates the first numItems entries, deactivates the rest and then lines them up in a row.
 * Items are hidden rather than destroyed, so getItems returns the active ones in pool order.
 */
using UnityEngine;
using System.Collections.Generic;

public class IncItemsContainer : MonoBehaviour
{
	private List<IncItem> itemsList = new List<IncItem>();
	public IncItem IncItemPrefab;
	public float CellWidth = 200f;

	public int numItems
	{
		get{ return getItems().Count; }
		set
		{
			int count = itemsList.Count;
			if(value > itemsList.Count)
			{
				for(int i = count; i < value ; i++)
				{
					AddNewItem();
				}
			}
			for(int i = 0; i < count; i++)
			{
				if(i < value)
				{
					itemsList[i].gameObject.SetActive(true);
				}else
				{
					itemsList[i].gameObject.SetActive(false);
				}
			}
			Reposition();
		}
	}

	private void Reposition()
	{
		float nCount = numItems;
		// Centres the row on x=0, which works because the active items are the first entries of
		// the pool: for 3 items shift is -1, so they sit at -CellWidth, 0 and CellWidth.
		float shift = 0.5f-(nCount/2);
		for(int i = 0; i < nCount; i++)
		{
			itemsList[i].transform.localPosition = new Vector3((i+shift)*CellWidth,0,0);
		}
	}

	public List<IncItem> getItems()
	{
		List<IncItem> buferList = new List<IncItem>();
		int count  = itemsList.Count;
		for(int i = 0; i < count; i++)
		{
			if(itemsList[i].gameObject.activeSelf)
			{
				buferList.Add(itemsList[i]);
			}
		}
		return buferList;
	}

	void AddNewItem()
	{
		IncItem newItem = Object.Instantiate(IncItemPrefab) as IncItem;
		newItem.transform.parent = transform;
		newItem.transform.localScale = Vector3.one;
		newItem.transform.localPosition = Vector3.zero;
		itemsList.Add(newItem);
	}
}
