/*
 * Boots the game. Awake switches off the start plugins and picks the game name, platform and bank
 * asset suffix from the application's data path; Start launches the StartGame coroutine. StartGame
 * loads the profile, builds the scene from serialized terrain and entities, unserializes the
 * remaining systems in a fixed order, then enables input, raises gameLoaded through doGameLoaded
 * and only then turns the plugins back on.
 */
using UnityEngine;
public class Game : MonoBehaviour
{
    #region fields

    public static float version = 1.46f;
    public static string gameName = "farmTown";
    public static string ANDROID_FARM_TOWN_NAME = "farmTown";
    public static string ANDROID_FARM_CRAFT = "farmCraftAnd";
    public static string AMAZON_FARM_CRAFT = "farmCraft";
    public static string AMAZON_FARM_TOWN_NAME = "farmTownAmazon";
    public static string OK_FARM_TOWN_NAME = "farmTownOK";
    public static string ACHIVER_FARM_NAME = "farmAchiver";


    public static Game instance = null;

    public GameObject sceneprefab;
    public static GameObject loadedScene = null;
    public GameObject[] pluginsOnGameStart;

    public int netVersion = -1;
    public static int freeSpeedUpTime = 160;
    public static bool ErrorWhileLoading;

    public static event PlayerItemsHandler gameLoaded;
    public static PlatformTypes platform = PlatformTypes.ANDROID;
    #endregion //finish

    #region properties
    #endregion //finish

    #region events
    void Awake()
    {
        // Plugins stay off until StartGame has loaded everything, then each non-null one is
        // activated again.
        foreach (GameObject plugin in pluginsOnGameStart)
        {
            if (plugin != null && plugin.activeSelf)
                plugin.SetActive(false);
        }
        // The first matching data path check wins; a path matching none keeps the defaults.
        if (Application.dataPath.Contains("amazonforanj.farmcraft"))
        {
            gameName = AMAZON_FARM_CRAFT;
            platform = PlatformTypes.AMAZON;
            BankAssets.suffix = "_fc";
        }
        else if (Application.dataPath.Contains("mimenia.farmcraft"))
        {
            gameName = ANDROID_FARM_CRAFT;
            platform = PlatformTypes.ANDROID;
            BankAssets.suffix = "_fc";
        }
        else if (Application.dataPath.Contains("amazon"))
        {
            gameName = AMAZON_FARM_TOWN_NAME;
            platform = PlatformTypes.AMAZON;
            BankAssets.suffix = "_ft";
        }

        #region BUILD_TYPE
        // Set after the checks, so this name replaces whichever one they chose, while platform and
        // suffix keep the checked values.
        gameName = ACHIVER_FARM_NAME;

        #endregion

    }

    public void Start()
    {
        instance = this;

        StartCoroutine(StartGame());
        if (platform == PlatformTypes.AMAZON)
        {
            StartCoroutine(StatisticsCollector.Init(platform.ToString() + ":" + gameName));
        }
        


    }

    public static void LoadScene()
    {
        // The scene prefab is placed at the origin and named "main" before terrain and entities
        // are filled in from their JSON.
        loadedScene = (GameObject)Instantiate(instance.sceneprefab);
        loadedScene.name = "main";
        loadedScene.transform.position = Vector3.zero;
        Terrains.instance.doLoadData(new JSONObject(Terrains.SerializedObjects));
        Entities.LoadEntities(new JSONObject(PlayerEntities.instance.serializedEntities));
    }

    public System.Collections.IEnumerator StartGame()
    {
        NerdFlurry.log("Loading complete", string.Empty, true);
        Mage.Init();
        // Waits one frame after the early initialisation before the loading steps.
        yield return null;

        // If any step throws, Profile.loaded is still set, but the exception ends the coroutine
        // and nothing after this block runs.
        try
        {
            Profile.Load();
            LoadScene();
            StoryList.unSerialize();
            Player.Unserialize();
            SoundControl.Unserialize();
            PlayerItems.Unserialize();
            WrapperBase.instance.unSerialize();
            EntityCar.Unserialize();
            Quests.Unserialize();
            Friends.instance.unSerialize();
            Sections.instance.loadData();
            Gifts.Unserialize();
        }
        finally
        {
            Profile.loaded = true;
        }

        

        Entities.postLoader(WrapperBase.myAcc);
        Control.Enable();
        GUID.instance.facedQList.zeroProgress();
        Gifts.instance.checkGifts();
        Traning.Resume();
        if (Traning.Active)
        {
            if (Onliner.isOnline)
                StartCoroutine(NetworkProfile.instance.CheckTransfer());
        }
        else
        {
            // The daily bonus is offered only outside training and above level 3, the same limits
            // showDailyBonusWindow checks itself.
            if (Player.instance.level > 3)
                GUID.instance.showDailyBonusWindow();
        }
        doGameLoaded();

        foreach (GameObject go in pluginsOnGameStart)
        {
            if (go != null)
            {
                go.SetActive(true);
            }
        }

        TapJoyInit.init();
        Profile.instance.checkNeedTransfer();

        NerdFlurry.EndTimedEvent("Loading complete");
        Control.Enable();
    }


    public static void doGameLoaded()
    {
        if (gameLoaded != null)
        {
            gameLoaded();
        }

        GUID.instance.facedQList.init();
        // LateOn waits for the next physics step and the end of that frame before setting entity
        // visibility.
        instance.StartCoroutine(instance.LateOn());
        Mobs.levelUpEvent();
        Control.Enable();
    }

    System.Collections.IEnumerator LateOn()
    {
        yield return new WaitForFixedUpdate();
        yield return new WaitForEndOfFrame();
        IsoCameraMove.setEntetiesVisible();

    }

    public static bool showInfo = false;
    void Update()
    {
        // The back-quote key turns the info flag on; nothing here turns it off.
        if (Input.GetKeyDown(KeyCode.BackQuote))
        {
            showInfo = true;
        }
    }

    #endregion

    #region private functions

    #endregion
    #region public functions

    #endregion

    #region static functions

    public static void Log(string pText)
    {
        Debug.Log(pText);
    }

    public static string text = string.Empty;
    #endregion

}
