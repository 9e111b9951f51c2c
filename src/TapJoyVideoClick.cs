/*
 * On press, and only if the training step allows it, marks the input as a GUI click, logs an
 * analytics event and shows a full-screen Tapjoy ad.
 */
using VelriLix;
using VelriLix.Flurry;
using UnityEngine;

public class TapJoyVideoClick : MonoBehaviour
{

	void OnPress (bool isPressed) 
	{
		if (isPressed) {
			if (Traning.isEnabled (EnableAction.TAPJOY_SHOW, string.Empty)) {
				Control.GUIClick = true;
				NerdFlurry.log ("UI - Offer Wall Opened", NerdFlurry.userCoins () + NerdFlurry.userRubies () + NerdFlurry.totalTime () + NerdFlurry.levTime (), false);
				TapjoyPlugin.ShowFullScreenAd ();
			}
		}
	}

}
