/*
 * On release, when training allows closing, hides the mob quest window without touching the mob.
 */
using UnityEngine;

public class closeButtonMob : MonoBehaviour
{
	void OnPress( bool isPressed  )
	{
		if (!isPressed && Traning.isEnabled (EnableAction.MOB_QUEST_CLOSE))
        {
            GUID.instance.hideMobQuest();
		}
	}
}
