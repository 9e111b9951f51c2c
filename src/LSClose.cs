using UnityEngine;

public class LSClose : MonoBehaviour {
	public bool OkCancel;	// if enable - it is button Ok/Cancel, if not - just close
	
	private void OnClick(){
		// Confirm goes through onConfirm. Plain close only shuts the window. Both then close every
		// interface.
		if (OkCancel) {
			LastSeed.onConfirm();
		} else {
			GUID.instance.closeLastSeed();
		}
		Control.instance.closeAllInterfaces();
	}
}
