/*
 * On press-down, calls GUID.instance.hideTerrainWindow with false.
 */
using UnityEngine;

public class CTCloseBTN : MonoBehaviour {

	void OnPress (bool isPressed) {
		if (isPressed) {
			GUID.instance.hideTerrainWindow (false);
		}
	}
}
