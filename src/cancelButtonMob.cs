/*
 * On release, when training allows closing, moves the mob to its next state and hides the quest
 * window.
 */
using UnityEngine;

public class cancelButtonMob : MonoBehaviour
{
	void OnPress( bool isPressed  )
	{
		if (!isPressed && Traning.isEnabled (EnableAction.MOB_QUEST_CLOSE))
		{
			GUID.instance.questWindow.CancelQuest();
			GUID.instance.hideMobQuest();
		}
	}
}
