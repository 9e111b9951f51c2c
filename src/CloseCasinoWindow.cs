/*
 * Button handler that closes the casino window by setting CasinoWindow.instance.visible to false.
 */
using UnityEngine;

public class CloseCasinoWindow : MonoBehaviour {

	 void OnClick () {
        CasinoWindow.instance.visible = false;
	}
}
