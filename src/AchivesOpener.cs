/*
 * On press down, sets Control.GUIClick and calls Achives.showAchives.
 */
using UnityEngine;

public class AchivesOpener : MonoBehaviour {
	private void OnPress(bool isPressed) {
		if(isPressed){
			Control.GUIClick = true;
			Achives.showAchives();
		}
	}
}
