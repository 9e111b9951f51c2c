/*
 * On click, if training allows REPAIR_CLOSE, hides the repair window and advances training.
 */
using UnityEngine;

public class RWCloseButton : MonoBehaviour
{
	void OnClick () {
		if(Traning.isEnabled(EnableAction.REPAIR_CLOSE))
		{
			RepairWindow.instance.visible = false;
			Traning.changeState(EnableAction.REPAIR_CLOSE);
		}
	}
}
