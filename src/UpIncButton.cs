/*
 * On press, hides the storage dialog and then tries the upgrade. Failure reports the missing
 * storage items, and success calls ShowStore(true).
 */
using UnityEngine;

public class UpIncButton : MonoBehaviour {

	void OnPress (bool isPressed) {
		if (isPressed) {
			GUID.instance.HideStoreInc();
			if(!EntityStorage.instance.upGrade())
				GUID.instance.notEnought(EntityTypes.STORAGE);
			else
				GUID.instance.ShowStore(true);
		}
	}
}
