/*
 * On press, boosts the open task menu's entity if Traning allows it.
 */
using UnityEngine;

public class speedUpTaskClick : MonoBehaviour {

	void OnPress(bool isPressed)
	{
		if(isPressed && Traning.isEnabled(EnableAction.ENTITY_BOOST,""))
		{
            TaskMenu.instance.doBoost();
        }
	}
}
