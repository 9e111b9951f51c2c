/*
 * Lists the items the player owns, one category tab at a time, with a capacity label and a
 * progress bar. Setting visible to true refreshes the labels, disables Control, activates the
 * window, plays the ShowHideTweener and rebuilds the current page. Setting it to false plays the
 * hide tween, or, when there is no tweener, calls OnHide at once, which deactivates the window and
 * re-enables Control. changePage reuses existing StoreItem rows, creates extra ones from the
 * prefab and destroys leftovers.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class Store : MonoBehaviour
{

	/// <summary>
	/// Found lazily by getStoreItems; changePage calls that first, so the grid is set before it is
	/// used.
	/// </summary>
	private UIGrid itemsGrid;
    public GameObject itemPrefab;
	public UILabel storeLabel;
    public UILabel upLabel;
	public StoreProgressBar storeProgress;
	public GameObject itemsPanel;


	/// <summary>
	/// The selected tab, kept across hiding and showing so the window reopens on the same category.
	/// </summary>
	ItemCategory currentPage = ItemCategory.PRODUCT;
	/// <summary>
	/// Panel position and clip offset captured in Awake, which ResetCurrentTab restores so each
	/// page opens at its starting scroll position.
	/// </summary>
	float defaultPosY;
	float defaultClippingY;

	public static Store instance;

	// Use this for initialization
	void Awake () {
		instance = this;

		// Highlights the tab whose category matches the starting page.
		foreach (var item in this.GetComponentsInChildren<StoreTab>()) {
			if (item.pageName == currentPage) {
				var tween = item.gameObject.GetComponent<StoreButtonTween>();
				if (tween != null) {
					tween.setStatus(true);
                }
                else
                    Debug.Log("ButtonTween not found");
			}
		}
        defaultPosY = itemsPanel.transform.localPosition.y;
        defaultClippingY = itemsPanel.GetComponent<UIPanel>().clipRange.y;
	}


	public bool visible {
		get { return this.gameObject.activeSelf;}
		
		set {
			var anim = GetComponent<ShowHideTweener>();
			if (value) {
                upLabel.text = Language.GetValue("STOREUP");
				storeLabel.text = Language.GetValue("STORE", PlayerItems.TotalCount.ToString() + " / " + EntityStorage.instance.capacity.ToString());

				storeProgress.calcProgress();
				// Control stays disabled while the store is open and is enabled again only in
				// OnHide.
				Control.Disable();	
				this.gameObject.SetActive(true);	
				if (anim)
					anim.Show();
				// Rebuilds the current page so the counts reflect any changes made while the
				// window was hidden.
				changePage(currentPage);
			} else {
				if (anim)
					anim.Hide();
				else
					this.OnHide();
			} 
		}
	}
    private StoreItem[] getStoreItems() {
        if (itemsGrid == null) {
            itemsGrid = GetComponentInChildren<UIGrid>();
        }
        return itemsGrid.GetComponentsInChildren<StoreItem>();
    }
    
    private void ResetCurrentTab() {
        // Undoes scrolling by restoring the saved y offsets of both the panel and its clip range.
        this.itemsPanel.transform.localPosition = new Vector3(this.itemsPanel.transform.localPosition.x, defaultPosY , this.itemsPanel.transform.localPosition.z);
        var panel = this.itemsPanel.GetComponent<UIPanel>();
        
        panel.clipRange = new Vector4(panel.clipRange.x, defaultClippingY, panel.clipRange.z, panel.clipRange.w);
        var springPanel = panel.GetComponent<SpringPanel>();
        
        // Disabling SpringPanel stops a spring still in progress from moving the panel away from
        // the reset position.
        if (springPanel != null) {
            springPanel.enabled = false;
        }
    }

    public void changePage(ItemCategory pName) {
        ResetCurrentTab();
        var count = 0;
        
		var items = this.getStoreItems();
		
		// The grid is repositioned here only on a real tab change; repositionNow at the end lays
		// out the rebuilt rows in every case.
		if (currentPage != pName) 
			itemsGrid.Reposition();
			
		currentPage = pName;
		
		GameObject go; StoreItem si;
        Vector3 goPos = new Vector3(0, 0, 0);

        string[] keys = PlayerItems.instance.itemsKeys();
        foreach (string item in keys)
        {
            var type = Items.GetItemType(item);
            if (type != null && type.category == pName)
            {
                
                
                // Existing rows are reused in order, and a new one is instantiated only when the
                // category has more items than there are rows.
                if (count<items.Length)
                    si = items[count]; 
                else {
                    go=(GameObject)GameObject.Instantiate(itemPrefab.gameObject);
                    si = (StoreItem)go.GetComponent("StoreItem");
                }
                
                // Rows are renamed to their index on every rebuild.
                si.gameObject.name = count.ToString();

                si.gameObject.transform.parent=itemsGrid.transform;
                si.gameObject.transform.localPosition=goPos;
                si.gameObject.transform.localScale=new Vector3(1,1,1);
                // The row fills itself at the end of the frame, so its text and sprite update one
                // frame after the rebuild.
                StartCoroutine(si.type(item, PlayerItems.itemCount(item)));
                count ++;
            }
        }
        // Extra rows are detached before Destroy so they leave the grid's children at once,
        // because Destroy only takes effect at the end of the frame.
        while (count < items.Length) {
            go = items[count++].gameObject;
            go.transform.parent = null;
            GameObject.Destroy(go);
        }
        itemsGrid.repositionNow = true;
    }
	
	void OnHide() {
        this.gameObject.SetActive(false);
        Control.Enable();
    }

}
