/*
 * Bootstraps the scene. Awake keeps the screen from sleeping, publishes the instance, enables both
 * cameras and shows the preloader. The static Init loads the data tables separately.
 */
using UnityEngine;

public class Mage : MonoBehaviour
{
    public static Mage instance;
//Camera
    public Camera mainCamera;
    public Camera GUICamera;
//Loader
    public preloader loader;

    private void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        instance = this;
        GUICamera.enabled = true;
        mainCamera.enabled = true;
        loader.gameObject.SetActive(true);
        loader.show();
    }
    public static void Init()
    {
        Tables.Load();
        QuestTable.Load();
        ShopTable.Load();
    }
}
