/*
 * Hides the store window when this object receives a click message.
 */
using UnityEngine;

public class CloseButton : MonoBehaviour {
	
	void OnClick() {
		Store.instance.visible = false;
	}
	
}
