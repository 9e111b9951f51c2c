/*
 * On click, calls GUID.instance.hideTerrainWindow with true, where the close button passes false.
 */
using UnityEngine;

public class CTOkBTN : MonoBehaviour {

	public void OnClick () {
		GUID.instance.hideTerrainWindow(true);
	}
}
