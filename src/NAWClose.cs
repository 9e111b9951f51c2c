/*
 * A press flags a GUI click; a click closes the window and reports NAW_CLOSE to training.
 */
using UnityEngine;

public class NAWClose : MonoBehaviour {
	private void OnPress(bool isPressed){
		if (isPressed) {
			Control.GUIClick = true;
		}
	}
	private void OnClick(){
		GUID.instance.closeNAW();
		Traning.changeState(EnableAction.NAW_CLOSE, null);
	}
}
