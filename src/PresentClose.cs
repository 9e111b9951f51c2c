/*
 * A click flags a GUI click, then hides the presents window.
 */
using UnityEngine;

public class PresentClose : MonoBehaviour {
	private void OnClick(){
		Control.GUIClick = true;
		GUID.instance.hidePresents();
	}
}
