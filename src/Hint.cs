/*
 * Shows a panel with the items a named entity state requires and what it drops. Setting visible
 * plays a ShowHideTweener on the same object if there is one, or else deactivates at once. While
 * the panel is enabled, labels under SeedMenuContainer and the TaskMenu main button are hidden,
 * and disabling brings them back.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hint : MonoBehaviour {
  public UILabel label;
  public UILabel count;
  public HintItem[] Items;

  public bool visible {
    get {
      return gameObject.activeSelf;
    }
    set {
      ShowHideTweener tween = GetComponent<ShowHideTweener>();
      if (value) { 
        gameObject.SetActive(true); 
        if (tween) {
          tween.Show();
        }
      } else {
        if (tween) {
          tween.Hide();
        } else {
          OnHide();
        }
      }
    }
  }

  void OnEnable() {
    enableLabels(false);
  }

  void OnDisable() {
    enableLabels(true);
  }

  void enableLabels(bool enable) {
    UILabel[] labels = SeedMenuContainer.instance.GetComponentsInChildren<UILabel>(true);
    foreach(UILabel label in labels) {
      // Only labels visible right now are hidden, and their password flag is set as a marker so
      // that re-enabling touches just those labels.
      if (!enable && label.gameObject.activeSelf) {
        label.password = true;
        label.gameObject.SetActive(enable);
      } else if (enable && label.password) {
        label.password = false;
        // The marker is cleared either way, but a label is reactivated only while the menu itself
        // is active.
        if (SeedMenuContainer.instance.gameObject.activeSelf) {
          label.gameObject.SetActive(enable);
        }
      }
    }

    if (TaskMenu.instance != null && TaskMenu.instance.gameObject.activeSelf) {
      if (enable) {
        TaskMenu.instance.mainItem.ShowButton();
      } else {
        TaskMenu.instance.mainItem.HideButton();
      }
    }
  }

  int activeItems {
    get { return getActiveItems().Count; }
    
    set {
      int max = Items.Length;
      // Clamps to the slot count: with 3 slots, a value of 5 shows all 3, and a value of 2 shows
      // slots 0 and 1 and hides slot 2.
      if (value > max) {
        value = max;
      }
      for(int i=0; i<max; i++)
      {
        if (i < value) {
          Items[i].gameObject.SetActive(true);
        } else {
          Items[i].gameObject.SetActive(false);
        }
      }      
    }
  }

  List<HintItem> getActiveItems() {
    List<HintItem> ret = new List<HintItem>();
    foreach(HintItem item in Items) {
      if (item.gameObject.activeSelf) { ret.Add(item);	}
    }
    return ret;
  }

	public bool init(EntityBase pEs, string pState) {
    if (pEs)
    {
      EntityStateType req = pEs.GetStateByName( pState );
      // A missing state, or one with no required items, leaves the panel unchanged and returns
      // false.
      if (req == null || req.requiredItems == null || req.requiredItems.Length < 1) {
      	return false;
      }
      activeItems = req.requiredItems.Length;

      List<HintItem> active = getActiveItems();
      int maxItems = active.Count;
      for(int i=0; i<maxItems; i++)
      {
        active[i].init( req.requiredItems[i] );
      }

      // The placeholder stays only if every drop is experience; with several other drops, the last
      // one wins.
      label.text = "No Drop?";
      foreach(EntityDropItem i in req.dropItems) {
        if (i.itemType != "experience") {
          label.text = Language.GetValue(i.itemType, string.Empty, string.Empty);
          count.text = Language.GetValue("MAKE_FOR", i.maxCount.ToString(), Clocks.secToStr(req.timer));
        }
      }
      return true;
    }
    return false;
  }

  void OnHide() {
    gameObject.SetActive(false);
  }
}
