/*
 * Lists received gifts: showing the window refreshes the gifts, sizes the row container to the
 * gift list and fills each row with the gift at its index.
 */
using UnityEngine;
using System.Collections.Generic;

public class PresentWindow : MonoBehaviour {
	public PresentItemContainer itemsContainer;
	public static PresentWindow instance = null;
	public UILabel label;
	public void init(){
		itemsContainer.numItems = Gifts.instance.gottenGifts.Count;
		List<PresentItem> rows = itemsContainer.getItems();
		label.text = Language.GetValue("YOUR_GIFTS", string.Empty, string.Empty);
		for (int i = 0; i < rows.Count; i++) {
			rows[i].init(Gifts.instance.gottenGifts[i]);
		}
	}

	public bool visible{
		get{ return gameObject.activeSelf; }
		set{ instance = this;
			ShowHideTweener sht = GetComponent<ShowHideTweener>();
			if (value) {
				NGUITools.SetActive(gameObject, true);
				// Gifts are checked before init so the rows are built from the refreshed list.
				Gifts.instance.checkGifts();
				init();
				if (sht) sht.Show();
				Control.Disable();
			} else {
				// Without a tweener, the window hides at once through OnHide, which re-enables
				// Control.
				if (sht) sht.Hide();
				else this.OnHide();
			}
		}
	}

	private void OnHide() {
		NGUITools.SetActive(gameObject, false);
		Control.Enable();
	}
}
