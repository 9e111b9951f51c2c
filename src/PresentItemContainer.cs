/*
 * Keeps a pool of PresentItem rows stacked downward by CellHeight; setting numItems grows the pool
 * and shows only the first entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class PresentItemContainer : MonoBehaviour {
	public PresentItem ItemPrefab;
	public float CellHeight = 300f;
	
	private List<PresentItem> Items = new List<PresentItem>();
	public int numItems {
		get {
			// Counts hidden rows too, unlike getItems, which returns only active ones.
			return Items.Count;
		}
		set {
			int lastCount = Items.Count;
			if (value > lastCount) {
				for (int i = lastCount; i < value; i++) {
					AddNewItem();
				}
			}
			
			for (int i = 0; i < lastCount; i++) {
				if (i < value) {
					Items[i].gameObject.SetActive(true);
				} else {
					Items[i].gameObject.SetActive(false);
				}
			}
		}
	}

	private void AddNewItem() {
		// Each row's position is fixed at creation from its pool index: with the default height,
		// the third row sits at y -600.
		float offset = Items.Count;
		PresentItem item = Instantiate(ItemPrefab) as PresentItem;
		item.transform.parent = transform;
		item.transform.localScale = ItemPrefab.transform.localScale;
		item.transform.localPosition = new Vector3(0, offset*(-CellHeight), 0);
		Items.Add(item);
	}

	public List<PresentItem> getItems() {
		List<PresentItem> ret = new List<PresentItem>();
		int count = Items.Count;
		for (int i = 0; i < count; i++) {
			if (Items[i].gameObject.activeSelf) {
				ret.Add(Items[i]);
			}
		}
		return ret;
	}
}
