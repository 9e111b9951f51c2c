/*
 * Keeps a reusable pool of NAItem children laid out in a centred row. Setting numItems grows the
 * pool, shows the first entries and hides the rest, then Reposition spaces the visible ones by
 * CellWidth.
 */
using UnityEngine;
using System.Collections.Generic;

public class NAItemsContainer : MonoBehaviour {
	public NAItem NAItemPrefab;
	public float CellWidth = 200f;

	private List<NAItem> itemsList = new List<NAItem>();
	public int numItems {
		get {
			return getItems().Count;	// include only visible
		}
		set {
			int lastCount = itemsList.Count;
			if (value > lastCount) {
				for (int i=lastCount; i<value; i++) {
					AddNewItem();
				}
			}

			// Items are never destroyed, only hidden, so the visible items stay at the front of
			// the list, which Reposition relies on.
			for (int i = 0; i<lastCount; i++) {
				if (i<value) {
					itemsList[i].gameObject.SetActive(true);
				} else {
					itemsList[i].gameObject.SetActive(false);
				}
			}
			Reposition();
		}
	}

	// allign objects in middle
	private void Reposition() {
		float numItemsF = numItems;
		// Centres the row: with 3 items and CellWidth 200, offset is -1, which gives x positions
		// of -200, 0 and 200.
		float offset = 0.5f - numItemsF/2f;
		for (int i=0; i<numItemsF; i++) {
			itemsList[i].transform.localPosition = new Vector3((i+offset)*CellWidth, 0f,0f);
		}
	}

	// return all visible items
	public List<NAItem> getItems() {
		List<NAItem> ret = new List<NAItem>();
		int count =  itemsList.Count;
		for (int i=0; i<count; i++) {
			if (itemsList[i].gameObject.activeSelf)
				ret.Add(itemsList[i]);
		}
		return ret;
	} 

	// add new NA (Need And Want) item
	private void AddNewItem() {
		NAItem item = Instantiate(NAItemPrefab) as NAItem;
		item.transform.parent = transform;
		item.transform.localScale = Vector3.one;
		item.transform.localPosition = Vector3.zero;
		itemsList.Add(item);
	}
}
