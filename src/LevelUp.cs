/*
 * Lays out level-up reward items in one or two rows. LUItemsContainer splits a requested count
 * between two LUContainerPart halves. Each half pools LUItem instances made from a prefab, keeps
 * only the first N active, and spaces them evenly around its own centre. LUItem shows a sprite
 * with a "New" badge or a "+count" label, and LUPCloseButton hides the level-up window on release.
 */
using System.Collections.Generic;
using UnityEngine;
/*
#####################################################
############ PART CONTAINER (ONE HALF) #####################
#####################################################
*/
public class LUContainerPart : MonoBehaviour
{
    public LUItem LUItemPrefab;

    public float CellWidth = 200f;

    /// <summary>
    /// Every item ever created. Shrinking numItems only deactivates entries and never destroys
    /// them.
    /// </summary>
    private List<LUItem> itemsList = new List<LUItem>();
    
    public int numItems
    {
        get
        {
            // Counts active items only, so it gives the last value set rather than the pool size.
            return getItems().Count;
        }
        set
        {
            int oldVal = itemsList.Count;

            // The pool grows first. The activation loop below runs only to oldVal, so new items
            // keep the active state they were instantiated with.
            if(value > itemsList.Count)
            {
                for(int i=oldVal; i<value; i++)
                {
                    AddNewItem();
                }
            }

            for(int i=0; i<oldVal; i++)
            {
                if(i<value)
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
        float numItemsFloat = numItems;
        // Centres the row on the part's origin. For 3 items Half is -1, giving x = -CellWidth, 0
        // and +CellWidth; for 2 items Half is -0.5, giving ±CellWidth/2.
        float Half = 0.5f - numItemsFloat/2;
        for(int i=0;i<numItemsFloat;i++)
        {
            // Indexes itemsList directly, which relies on the active items being the first
            // numItems entries, as the numItems setter arranges.
            itemsList[i].transform.localPosition = new Vector3((i+Half)*CellWidth,0,-5);
            itemsList[i].transform.localRotation = new Quaternion(0,0,0,0);
        }
    }
    
    /// <summary>
    /// Builds a new list on each call, so callers may change it without touching the pool.
    /// </summary>
    public List<LUItem> getItems()
    {
        List<LUItem> lui = new List<LUItem>();
        int allItems = itemsList.Count;
        for(int i=0;i<allItems;i++)
        {
            if(itemsList[i].gameObject.activeSelf)
                lui.Add(itemsList[i]);
        }
        return lui;
    }

    private void AddNewItem()
    {
        // Parented under this part with unit scale at its origin; Reposition later gives it its
        // real place.
        LUItem newItem = Object.Instantiate(LUItemPrefab) as LUItem;
        newItem.transform.parent = transform;
        newItem.transform.localScale = Vector3.one;
        newItem.transform.localPosition = Vector3.zero;
        newItem.transform.localRotation = new Quaternion(0,0,0,0);
        itemsList.Add(newItem);
    }
}
/*
#####################################################
############ LEVEL UP ITEM  class #####################
#####################################################
*/
public class LUItem : MonoBehaviour
{
    public UISprite sprite;
    public UILabel info;
    public UISprite newSprite;
    
    public void init(string pName, int pCount)
    {
        sprite.spriteName = pName;
        sprite.MakePixelPerfect();

        // A count of 0 marks an item the player did not have before: it shows "New" and turns on
        // the badge. Any other count shows "+count".
        if(pCount == 0)
        {
                info.text = "New";
        }else
        {
            info.text = "+"+pCount.ToString();
        }

        newSprite.gameObject.SetActive(pCount == 0);
    }
}
/*
#####################################################
############ PART CONTAINER CLASS #####################
#####################################################
*/
public class LUItemsContainer : MonoBehaviour
{
    public LUContainerPart Part1; //left part
    public LUContainerPart Part2; //right part
    
    /// <summary>
    /// Tracks whether Part1 has been shifted by half a cell. The setter moves it only on a real
    /// change, so repeated sets do not stack the offset.
    /// </summary>
    private bool isOnePartShowed = false;
    
    private bool showOnePart
    {
        get
        {
            return isOnePartShowed;
        }
        set
        {
            if(value == isOnePartShowed)
                return;
            
            isOnePartShowed = value;
            if(isOnePartShowed)
            {
                // Moves on y by half of CellWidth, using the horizontal cell size as the vertical
                // step.
                Part1.transform.localPosition += new Vector3(0,-Part1.CellWidth/2,0);
            }else
            {
                Part1.transform.localPosition += new Vector3(0,Part1.CellWidth/2,0);
            }
        }
    }
    
    //when set - default align
    public int numItems
    {
        get
        {
            return getItems().Count;
        }
        set
        {
            // Up to 4 items go into Part1 alone. Above that Part1 gets FloorToInt(n*0.51): for 7
            // that is floor(3.57) = 3, leaving 4 for Part2; for 8 it is floor(4.08) = 4, leaving
            // 4.
            if(value > 4)
            {
                int col = Mathf.FloorToInt(value*0.51f);
                Part1.numItems = col;
                Part2.numItems = value-col;
                showOnePart = false;
            }else
            {
                Part1.numItems = value;
                Part2.numItems = 0;
                showOnePart = true;
            }
        }
    }
    
    public List<LUItem> getItems()
    {
        // Part1's items come first, then Part2's. Part1's list is a fresh copy, so appending to it
        // leaves the pool alone.
        List<LUItem> lui = Part1.getItems();
        lui.AddRange(Part2.getItems());
        return lui;
    }
}
/*
#####################################################
############ LEVEL UP P_STANDART CLOSE BUTTON #####################
#####################################################
*/
public class LUPCloseButton : MonoBehaviour {
    void OnPress(bool isPressed)
    {
        // Acts on release, not on press-down.
        if(!isPressed)
        {
            GUID.instance.hideLevelUp();
        }
    }
}
