using UnityEngine;

/// <summary>
/// Yes/no prompt whose buttons run the actions handed to init.
/// </summary>
public class RateWindow : MonoBehaviour {

	private System.Action clicker = null;	// event for button ok
	private System.Action canceler = null;	// event for button cancel

	public UILabel text;		// text message
	public UILabel LabelYes;	// caption for ok button
	public UILabel LabelNo;		// caption for cancel button

	public static bool wasLikeReq = false;	// is this user liked game

	// init arguments and enable window
	public void init(string pText, string pOkText, System.Action byClick, System.Action byCancel = null) {
		clicker = byClick;
		canceler = byCancel;
		text.text = pText;
		LabelYes.text = pOkText;
		LabelNo.text = Language.GetValue("RATE_NO", string.Empty, string.Empty);
	}

	public static RateWindow instance = null;

	public bool visible {
		get{ return gameObject.activeSelf; }
		// Assigning visible also records this window as the static instance used by RateWindowOK.
		set{ instance = this;
			ShowHideTweener sht = GetComponent<ShowHideTweener>();
			if (value) {
				Control.Disable();
				NGUITools.SetActive(gameObject, true);
				if (sht) sht.Show();
			} else {
				if (sht) sht.Hide();
				else this.OnHide();
			}
		}
	}

	private void OnHide() {
		NGUITools.SetActive(gameObject, false);
		Control.Enable();
	}

	// on press ok
	public void Ok() {
		visible = false;
		clicker();
	}

	// on press cancel
	public void Cancel() {
		if (canceler!=null) canceler();
	}
}
