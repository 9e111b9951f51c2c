/*
 * Storage upgrade dialog. Showing it recalculates the progress bar, disables Control and rebuilds
 * the content through init. init sizes the IncItems container to the needed materials and fills
 * each item in array order. It also sets the next capacity, the current total against capacity and
 * a materials caption.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreInc : MonoBehaviour {
	public IncItemsContainer IncItems;
	public UILabel upToLabel;
	public UILabel capacityLabel;
	public UILabel comment;
	
	public StoreProgressBar storeProgress;
	
	public static StoreInc instance;
	public UISprite flagSprite;
	
	public void init()
	{
		instance = this;
		EntityStorage storage = EntityStorage.instance;
		IncItems.numItems = storage.needMaterials.Length;
		List<IncItem> buffer = IncItems.getItems();
		upToLabel.text = Language.GetValue("STOREUPTO", storage.nextCapacity.ToString());
		capacityLabel.text = Language.GetValue("STORE",PlayerItems.TotalCount.ToString()+" / " +storage.capacity.ToString());
		comment.text = Language.GetValue("NEED_MATERIALS");
		int count = 0;
		foreach(ItemPrice item in storage.needMaterials)
		{
			buffer[count++].init(item.typeName,item.count);
		}
	}
	
	public bool visible {
		get { return gameObject.activeSelf; }
		set {
			ShowHideTweener anim = GetComponent<ShowHideTweener>();
			if (value) {
				storeProgress.calcProgress();
				Control.Disable();
				gameObject.SetActive(true);
				
				// init runs after SetActive, so the labels and items are refreshed on every show.
				init();
				
				if (anim) {
					anim.Show();
				}
			} else {
				if (anim) {
					anim.Hide();
				} else {
					OnHide();
				}
			}
		}
	}

	void OnHide() {
		gameObject.SetActive(false);
		Control.Enable();
	}
}
