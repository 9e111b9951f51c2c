/*
 * Clicking this object hides the bank through GUID's shared instance.
 */
using UnityEngine;

public class BankCloser : MonoBehaviour {
	private void OnClick() {
		GUID.instance.HideBank();
	}
}
