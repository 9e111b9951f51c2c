/*
 * changePage counts the player's entities by upper-cased, trimmed name and asks ShopTable for the
 * page's offers under those counts. It fills reused ShopItem cells in order. Showing the panel
 * reopens the last page, or ShopTable.startPage the first time.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The build catalogue panel: one ShopItem cell per offer of the open page.
/// </summary>
public class Shop : MonoBehaviour
{
	public static Shop instance;
	public ShopItem itemPrefab;
	public UIDraggablePanel panel;
	public float CellHeight = 250f;
	public string page = string.Empty;
	List<ShopItem> items = new List<ShopItem>();

	void Awake()
	{
		instance = this;
	}

	public bool visible
	{
		get { return gameObject.activeSelf; }
		set
		{
			gameObject.SetActive(value);
			if (value)
				changePage(page == string.Empty ? ShopTable.startPage : page);
		}
	}

	/// <summary>
	/// The offers' conditions are checked against the player's entities, counted by name.
	/// </summary>
	public void changePage(string pPage)
	{
		page = pPage;
		Dictionary<string, int> owned = new Dictionary<string, int>();
		foreach (EntityBase e in PlayerEntities.getEnteties())
		{
			string key = e.name.ToUpper().Trim();
			owned[key] = owned.ContainsKey(key) ? owned[key] + 1 : 1;
		}
		int i = 0;
		foreach (ShopType t in ShopTable.getTypes(owned, page).Values)
		{
			// A cell is made only when this page has more offers than any earlier page, each one
			// CellHeight lower, so the third sits at y = -500.
			if (i == items.Count)
			{
				ShopItem item = Instantiate(itemPrefab) as ShopItem;
				item.transform.parent = transform;
				item.transform.localScale = itemPrefab.transform.localScale;
				item.transform.localPosition = new Vector3(0, i * -CellHeight, 0);
				items.Add(item);
			}
			items[i].gameObject.SetActive(true);
			items[i++].type = t;
		}
		// Leftover cells from a longer page are hidden, not destroyed.
		for (; i < items.Count; i++)
			items[i].gameObject.SetActive(false);
	}

	public void endbleDragging(bool on)
	{
		panel.enabled = on;
	}
}
