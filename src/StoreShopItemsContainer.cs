/*
 * Keeps a pool of StoreShopItem rows stacked vertically under this object, plus a label showing
 * the multiplier. Setting numItems grows the pool as needed and shows only the first value rows;
 * rows are never destroyed. getItems and the numItems getter count only active rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreShopItemsContainer : MonoBehaviour
{
    public StoreShopItem StoreShopItemPrefab;
    public UILabel multText;

    public float CellHeight = 200;
	

	List<StoreShopItem> itemsList = new List<StoreShopItem>();
    int multNum = 1;

	public int mult {
		get { return multNum;}
		set { multNum = value;
            // A value of 3 shows "x3".
            multText.text = "x" + multNum.ToString();
		}
	}
	/// <summary>
	/// Reads back active rows, so it can differ from the last value set if rows were toggled
	/// elsewhere.
	/// </summary>
	public int numItems { get { return getItems().Count; }
        set {
            var count = itemsList.Count;
            if (value > itemsList.Count) {
                for (int i = count; i < value; i++) {
                    AddNewItem();
                }
            }

            // Uses the count taken before growing, so rows created just above keep the active
            // state the prefab gives them; only rows that already existed are shown or hidden.
            for (int i = 0; i < count; i++) {
                
                if (i < value) {
                    itemsList[i].gameObject.SetActive(true);
                }
                else {
                    itemsList[i].gameObject.SetActive(false);
                }
            }

        }
    }

    public List<StoreShopItem> getItems() {
        var result = new List<StoreShopItem>();
        var count = itemsList.Count;
        for (int i = 0; i < count;i++) {
            if (itemsList[i].gameObject.activeSelf) {
                result.Add(itemsList[i]);
            }
        }
        return result;
    }



    void AddNewItem() {
        StoreShopItem newItem = (StoreShopItem)Instantiate(StoreShopItemPrefab);
        newItem.transform.parent = transform;
        newItem.transform.localScale = Vector3.one;
        // Each new row sits CellHeight below the previous one: the row at index 3 goes to y -600
        // with the default 200.
        newItem.transform.localPosition = new Vector3(0, -CellHeight * itemsList.Count, 0);
        newItem.transform.localRotation = Quaternion.identity;
        itemsList.Add(newItem);
    }
}
