/*
 * Button labeled from localization that claims the daily bonus when clicked.
 */
using UnityEngine;

public class ConfirmBonusButton : MonoBehaviour {
	public UILabel text;
	
	void Start () {
		text.text = Language.GetValue("GETBONUS", string.Empty, string.Empty);
	}
	
	void OnClick() {
		GUID.instance.bonusWindow.doGet();
	}
}
