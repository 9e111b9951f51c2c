/*
 * On press, boosts the timer bar if it is showing, otherwise the wharf window if one exists.
 */
using UnityEngine;

public class SpeedUpClick : MonoBehaviour
{
	void OnPress (bool isPressed)
	{
		if (isPressed)
		{
            Control.GUIClick = true;

            if (TimerBar.instance != null && TimerBar.instance.gameObject.activeSelf)
                TimerBar.instance.doBoost();
            else if (WharfWindow.instance != null)
                WharfWindow.instance.doBoost();

		}
	}
}
