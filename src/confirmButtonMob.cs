/*
 * Calls GUID.instance.sendMob when the press is released.
 */
using UnityEngine;

public class confirmButtonMob : MonoBehaviour 
{
	void OnPress (bool isPressed)
	{					
		if (!isPressed)
		{
			GUID.instance.sendMob();
		}
	}
}
