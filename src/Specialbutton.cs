/*
 * Offer button: pressing it flags a GUI click, and clicking it opens the current special offer.
 */
using UnityEngine;

public class Specialbutton : MonoBehaviour {
	public UILabel textLabel;
	public UILabel timeLabel;
	public UISprite timeBack;
	private void OnPress(bool isPressed){
		Control.GUIClick = true;
	}
	private void OnClick() {
		SpecialOffer.showOffer();
	}
}
