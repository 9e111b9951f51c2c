/*
 * Connects the Tapjoy plugin once and turns the tap points it reports into rubies. init subscribes
 * the callbacks, picks connect credentials by platform and game name, then requests a full-screen
 * ad. When a full-screen ad view closes or a video ad completes, the point balance is fetched. A
 * positive balance is spent in full, and the spend callback then grants rubies and saves the
 * profile. The static lastTapPoints field carries the balance between those two callbacks.
 */
using System.Collections.Generic;

using UnityEngine;





public class TapJoyInit
{

	public static void init()
	{
		// The initialized flag keeps repeated calls from subscribing the handlers again, which
		// would make each callback run more than once.
		if (!initialized) {
            TapjoyPlugin.viewClosed += HandleTapjoyPluginviewClosed;
            TapjoyPlugin.getTapPointsSucceeded += HandleTapjoyPlugingetTapPointsSucceeded;
            TapjoyPlugin.spendTapPointsSucceeded += HandleTapjoyPluginspendTapPointsSucceeded;
            TapjoyPlugin.videoAdCompleted += HandleTapjoyPluginVideoAdSucceeded;

            if (Application.platform == RuntimePlatform.Android)
            {
				AndroidJNI.AttachCurrentThread();
            }

            TapjoyPlugin.EnableLogging(false);

            if (Application.platform == RuntimePlatform.Android)
            {
                // Two named game builds get their own credentials; any other Android game name
                // uses the default pair.
                if (Game.gameName == Game.AMAZON_FARM_TOWN_NAME)
                {
                    TapjoyPlugin.RequestTapjoyConnect("TAPJOY_APP_ID_AMAZON_FARM_TOWN",
                                                      "TAPJOY_SECRET_KEY_AMAZON_FARM_TOWN");

                }else if (Game.gameName == Game.AMAZON_FARM_CRAFT)
                {
                    TapjoyPlugin.RequestTapjoyConnect("TAPJOY_APP_ID_AMAZON_FARM_CRAFT",
                                                      "TAPJOY_SECRET_KEY_AMAZON_FARM_CRAFT");             
                }
                else
                {
                    TapjoyPlugin.RequestTapjoyConnect("TAPJOY_APP_ID_ANDROID",
                                                      "TAPJOY_SECRET_KEY_ANDROID");
                }
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // iOS alone passes an extra option flag with its connect request.
                Dictionary<string, string> flags = new Dictionary<string, string>();
                flags.Add("TJC_OPTION_COLLECT_MAC_ADDRESS", "1");

                TapjoyPlugin.RequestTapjoyConnect("TAPJOY_APP_ID_IOS",
                                                    "TAPJOY_SECRET_KEY_IOS",
                                                  flags);

				
			}
            TapjoyPlugin.GetFullScreenAd();

			initialized = true;
		}
	}

	void OnApplicationPause(bool pauseStatus)            
    {
		if (!pauseStatus) {
			if (initialized) {
			}
		}
    }

    /// <summary>
    /// Balance from the last get-points callback. The spend handler grants this value, not the
    /// amount it receives.
    /// </summary>
    private static int lastTapPoints;

    private static void HandleTapjoyPluginviewClosed(TapjoyViewType viewType)
    {
        if(viewType == TapjoyViewType.FULL_SCREEN_AD)
        {
            TapjoyPlugin.GetTapPoints();
        }
    }

    private static void HandleTapjoyPlugingetTapPointsSucceeded(int numPoints){
        // For example, a balance of 5 is stored here and all 5 are spent, so the spend callback
        // later grants 5 rubies.
        lastTapPoints = numPoints;
        if(numPoints > 0)
        {
            TapjoyPlugin.SpendTapPoints(numPoints);
        }
    }

    private static void HandleTapjoyPluginspendTapPointsSucceeded(int numPoints){
        PlayerItems.AddItem("ruby", lastTapPoints, GUID.instance.Car.gameObject, false, true);
        // Saves right after the grant so the added rubies are kept.
        Profile.instance.saveNow(true, false, "TJ added");
    }

    private static void HandleTapjoyPluginVideoAdSucceeded()
    {
        TapjoyPlugin.GetTapPoints();
    }

    private static bool initialized = false;
}
