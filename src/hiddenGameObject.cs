/*
 * Removes its object through a ShowHideTweener hide, or destroys it at once when no tweener
 * exists; OnHide also destroys it. It can also set a UIPanel's alpha and a child sprite.
 */
using UnityEngine;

public class hiddenGameObject : MonoBehaviour {
	UISprite spr;
	
    public void kill() {
		
		ShowHideTweener thr = GetComponent<ShowHideTweener>();
		if (thr != null) {
			thr.Hide();
		} else {
			Debug.Log("no tween");
			Destroy(gameObject);
		}
    }
	
	void OnHide() {
		Destroy(gameObject);
	}
	
	public float alpha {
		set {
			UIPanel pnl = GetComponent<UIPanel>();
			if (pnl) {
				pnl.alpha = value;
			}
		}
	}
	
	public string spriteName {
		// spr is only found by the setter, so this returns empty until a name has been set.
		get {
			if (spr)
				return spr.spriteName;
			else
				return string.Empty;
		}
		set {
			spr = GetComponentInChildren<UISprite>();
			if (spr) {
				spr.spriteName = value;
				spr.MakePixelPerfect();
			}
		}
	}
}
