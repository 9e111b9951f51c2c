/*
 * Localizes its caption on Awake; a click runs the cancel callback, then hides the window.
 */
using UnityEngine;

public class RateWindowClose : MonoBehaviour {
	public UILabel caption;
	private void Awake () {
		caption.text = Language.GetValue("RATE_NO", string.Empty, string.Empty);
	}
	
	private void OnClick(){
		GUID.instance.rateWnd.Cancel();
		GUID.instance.hideRateWindow();
	}
}
