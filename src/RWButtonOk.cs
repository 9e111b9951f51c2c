/*
 * On press-down, runs repair on the current RepairWindow instance.
 */
using UnityEngine;

public class RWButtonOk : MonoBehaviour
{
	void OnPress (bool isPressed) {
		if (isPressed) {
			RepairWindow.instance.repair();
		}
	}
}
