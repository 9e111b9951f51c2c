/*
 * Builds and lays out the seed menu for a target entity. init gathers menuStates from the target,
 * or from every item in its move target's yard when the target belongs to a building. It drops
 * duplicates, sorts by minLevel, fills reused or newly cloned GardenBedItem cells, destroys the
 * leftovers and shows page 0. Reposition shows MaxColumns by MaxRows cells per page and sizes the
 * background, arrow and nav bar to the visible cells; NextPage cycles through the pages. The last
 * instance to wake is kept in a static field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Orders null before any state, then by ascending minLevel; equal levels compare as 0.
/// </summary>
public class menuStateComparer : System.Collections.Generic.IComparer<menuState>
{
	public int Compare (menuState x, menuState y)
	{
		if( x == null)
		{
			if(y == null)
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
		else
		{
			if(y == null)
			{
				return 1;
			}
			else
			{
				if(x.minLevel == y.minLevel)
				{
					return 0;
				}
				else if (x.minLevel < y.minLevel)
				{
					return -1;
				}
				else
				{
					return 1;
				}
			}
		}
    }
}
	
/// <summary>
/// Plain data for one menu cell; count is a string that factory cells show as a multiplier.
/// </summary>
public class menuState
{
	public GameObject obj;
	public string name;
	public string icon;
	public string count;
	public PlaintState state;
	public int minLevel;

    public menuState(GameObject pObj, string pName, string pIcon, PlaintState pState, string pCount, int pMinLevel)
	{
		obj = pObj;
		name = pName;
		icon = pIcon;
		state = pState;
		count = pCount;
		minLevel = pMinLevel;
	}
}

public class SeedMenuContainer : MonoBehaviour
{
	public UISprite Background;
    public UISprite Arrow;
    public NavBarContainer NavBar;
	
    public int CellWidth = 240;
    public int CellHeight = 260;
	public int MaxColumns = 3;
    public int MaxRows = 2;
	
	public Transform ItemContainer;
	public GameObject itemPrefab;
	
	private List<menuState> AvailStates = new List<menuState>();

    public static string harvestState = "harvest";

    int curPageIndex = 0;
    int numPages = 0;

	public static SeedMenuContainer instance;

    private static menuStateComparer MSC = new menuStateComparer();

    void Awake()
    {
		instance = this;
	}

    /// <summary>
    /// Two states match when both name and icon are equal. The first one kept wins, except that its
    /// obj is replaced by the newcomer's when the newcomer's obj is baseObject.
    /// </summary>
    void addItems(GameObject baseObject, List<menuState> newStates)
    {
        bool added = false;

        foreach(menuState newState in newStates)
        {
            added = false;
			foreach(menuState availState in AvailStates)
			{
                if (availState.name == newState.name && availState.icon == newState.icon)
				{
					added = true;

                    if (baseObject == newState.obj)
                        availState.obj = newState.obj;

                    break;
                }
			}
			
            if (!added)
				AvailStates.Add(newState);
		}
	}
	
	public bool init(GameObject target)
	{
		EntityBase eb = target.GetComponent<EntityBase>();
		
		if (eb == null)
		{
			return false;
		}
		
		AvailStates.Clear();

		EntityYard myFencedYard = null;
		// An entity tied to a building takes its choices from the yard held by its move target.
		if(eb.myBuilding != string.Empty)
		{
			GameObject go = target.GetComponent<EntityBase>().getMoveTarget();
			if(go != null)
			{
				myFencedYard = go.GetComponent<EntityYard>();
			}
		}

		if(myFencedYard != null)
		{
			foreach(GameObject item in myFencedYard.items)
			{
				EntityBase itemEntity = item.GetComponent<EntityBase>();
				if(itemEntity != null)
				{
                    addItems(target, itemEntity.getAvailStates());
				}
			}
		}
		else
		{
            addItems(target, eb.getAvailStates());
		}

        AvailStates.Sort(MSC);
		
		
		GardenBedItem gbi;
		
		int i=0;
        int count = 0;

		foreach(menuState ms in AvailStates)
		{
            // After sorting, locked states come last, and at most four states above the player's
            // level are shown. A state at exactly the player's level passes the count test without
            // raising count. For level 5 and minLevels 1,3,5,6,7,8,9,10 the cells are 1, 3, 5 and
            // 6 to 9, and 10 is left out.
            if (ms.minLevel < Player.instance.level || count < 4)
            {
                if (ms.minLevel > Player.instance.level)
                    count++;

                // Existing children are reused in order before new cells are cloned from the
                // prefab.
                if (i < ItemContainer.childCount)
                {
                    gbi = ItemContainer.GetChild(i).GetComponent<GardenBedItem>();
                }
                else
                {
                    GameObject go = (GameObject)Instantiate(itemPrefab.gameObject);
                    gbi = (GardenBedItem)go.GetComponent("GardenBedItem");
                    gbi.gameObject.name = gbi.gameObject.name.Replace("(Clone)", string.Empty);
                    gbi.gameObject.transform.parent = ItemContainer;
                    gbi.gameObject.transform.localScale = new Vector3(1, 1, 1);
                }

                gbi.init(ms, eb.WhoAmI);
                i++;
            }
		}
		
		// When no cell was filled, the caller is told the menu did not open.
		if(i == 0)
		{
			return false;
		}
		
		// DestroyImmediate removes the child from the hierarchy at once, so childCount shrinks
		// while i stays on the next surplus cell.
		while(i < ItemContainer.childCount)
		{
			DestroyImmediate(ItemContainer.GetChild(i).gameObject);
		}
		
        curPageIndex = 0;
        Reposition();
		
		ShowHideTweener showTweener = GetComponent<ShowHideTweener>();
		if (showTweener)
			showTweener.Show();
		
		return true;
	}

    void OnShow()
    {
		Traning.changeState(EnableAction.ENTITY_SEED_SHOW);
    }
	
	public void CheckDrop()
	{
		Control.instance.leaveMenu();
	}
	
	public void CheckDrag()
	{
		visibleChilds(false);
	}

    /// <summary>
    /// Cells that are not being dragged are toggled whole; the dragged cell only has its count
    /// label toggled. Sprites named Icon are toggled only when their parent is a GardenBedItem that
    /// is not dragging. Every other sprite, the background included, follows visible.
    /// </summary>
    public void visibleChilds(bool visible)
    {
		GardenBedItem[] gbi = ItemContainer.GetComponentsInChildren<GardenBedItem>(true);
		
		foreach(GardenBedItem item in gbi)
		{
			if(!item.mIsDragging)
			{
				item.gameObject.SetActive(visible);
			}
			else
			{
				item.count.gameObject.SetActive(visible);
			}
			item.count.password = false;
		}
		
		UISprite[] widgets = GetComponentsInChildren<UISprite>(true);
		
		foreach(UISprite item in widgets)
		{
			if(item.name!="Icon")
				NGUITools.SetActive(item.gameObject, visible);
            else
            {
                GardenBedItem gardenItem = item.transform.parent.GetComponent<GardenBedItem>();

                if(gardenItem != null && !gardenItem.mIsDragging)
                    NGUITools.SetActive(item.gameObject, visible);
            }
        }

	}

    public void NextPage()
    {
        // Past the last page it wraps back to the first.
        if (curPageIndex < numPages - 1)
            curPageIndex++;
        else
            curPageIndex = 0;

        Reposition(curPageIndex);
    }

    public void Reposition(int pageIndex = 0)
    {
        int childCount = ItemContainer.childCount;

        int count_per_page = MaxColumns * MaxRows;
        int first_item_index = pageIndex * count_per_page;

        // For example, 7 cells at 6 per page make 2 pages, and page 1 holds only cell 6.
        numPages = Mathf.CeilToInt((float)childCount / count_per_page);

        List<Transform> childs = new List<Transform>();

        for (int i = 0; i < childCount; i++)
        {
            Transform child = ItemContainer.GetChild(i);
            if (i >= first_item_index && i < first_item_index + count_per_page)
            {
                childs.Add(child);
                child.gameObject.SetActive(true);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }

        int rcols;
        int rrows;
        
        // A short page shrinks the grid: one cell on a 3-column menu gives 1 column and 1 row, so
        // the background is 240+110 by 260+89.
        if (childs.Count < MaxColumns)
        {
            rcols = childs.Count;
            rrows = 1;
        }
        else
        {
            rcols = MaxColumns;
            rrows = Mathf.CeilToInt((float)childs.Count / MaxColumns);
        }
        
        int rw = CellWidth * rcols + 110;
        int rh = CellHeight * rrows + 89;

        Background.transform.localScale = new Vector3(rw, rh, 1);
        Arrow.transform.localPosition = new Vector3(Background.transform.localScale.x / 2 - 50, Arrow.transform.localPosition.y, 0);

        if (numPages > 1)
        {
            NavBar.gameObject.SetActive(true);
            NavBar.numPages = numPages;
            NavBar.pageIndex = pageIndex;

            // The nav bar goes at the background width less 70, and at minus its height plus 80.
            NavBar.transform.localPosition = new Vector3(Background.transform.localScale.x - 70, -Background.transform.localScale.y + 80, 0);
        }
        else
        {
            NavBar.gameObject.SetActive(false);
        }

        int row = 0;

        // Each row holds rcols cells, so cell i goes to column i-rcols*row.
        for (int i = 0; i < childs.Count; i ++)
        {
            // row advances each time i passes a full row. With 3 columns and default sizes, cell 4
            // lands in row 1, column 1, at (240, -260).
            if (i >= rcols * (row + 1))
                row++;

            childs[i].localPosition = new Vector3((i - rcols * row) * CellWidth, -CellHeight * row, 0);
        }

        // Moves the whole menu left by half the background width, less 50.
        transform.localPosition = new Vector3((-Background.transform.localScale.x / 2) + 50, transform.localPosition.y, 0);
    }
}
