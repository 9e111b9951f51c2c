/*
 * On press down, sets Control.GUIClick and opens GUID's settings window.
 */
using UnityEngine;

public class SettingsOpener : MonoBehaviour {
	private void OnPress(bool isPressed) {
		if(isPressed){
			Control.GUIClick = true;
			GUID.instance.ShowSettingsWindow(true);
		}
	}
}
