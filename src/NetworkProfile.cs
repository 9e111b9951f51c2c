/*
 * Fetches saved profiles from the game server and feeds them into the game's systems: either the
 * player's own full profile, or a friend's farm for visiting. loadProfileURI first asks the server
 * for the profile's storage path and leaves it in the static profURI, setting uriloaded when done.
 * The loaders then read per-key text files or a zip from that path into the shared static data
 * dictionary. doloadMyProfile and doLoad hand those strings to each system and rebuild the scene
 * in a fixed order. Load and loadMyProfile check the static loading flag, which loadOldProfile and
 * doLoad set while fetching.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class NetworkProfile : MonoBehaviour
{
    public static NetworkProfile instance;

    /// <summary>
    /// Key-to-text map shared by both loaders; doloadMyProfile and doLoad read from it after a
    /// fetch.
    /// </summary>
    static Dictionary<string, string> data = new Dictionary<string, string>();
    bool uriloaded=false;
    public static bool loading = false;
    public static bool transfer = false;
    /// <summary>
    /// Result of the last loadProfileURI: empty on error, on an empty reply or on a "-" reply,
    /// otherwise the path from the reply's first line.
    /// </summary>
    public static string profURI = string.Empty;
    string netProfID=string.Empty;
    string serverMess = string.Empty;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Callers either yield on this or poll uriloaded, which is set only at the end whatever the
    /// outcome. CanCopy adds cc=1 to the query, and rand carries the current clock so that repeated
    /// requests differ.
    /// </summary>
    public IEnumerator loadProfileURI(string pFBID, bool CanCopy)
    {
        uriloaded = false;

        string url = Profile.Server + Profile.ServerURL + "?id=" + pFBID + "&mode=PATH" + (CanCopy? "&cc=1":string.Empty) + "&rand=" + Clocks.time.ToString();
        Game.Log(" prof uri loader = " + url);

        WWW ewww = new WWW(url);
        // Stops waiting as soon as an error appears, without waiting for isDone.
        while (!ewww.isDone && string.IsNullOrEmpty(ewww.error))
            yield return null;

        if (!string.IsNullOrEmpty(ewww.error))
        {
            Game.ErrorWhileLoading = true;
            profURI = string.Empty;
        } else
        {
            if (ewww.text == "-" || ewww.text == string.Empty) profURI = string.Empty;
            else
            {
                // Example: a reply "data/u7\rwelcome" gives profURI "data/u7/" and serverMess
                // "welcome", while "data/u7.zip" is kept as it is.
                string[] lines = ewww.text.Split('\r');
                profURI = lines[0];
                // A folder path gets the slash that fname needs; a zip path names a file.
                if (profURI[profURI.Length - 1] != '/' && !profURI.Contains(".zip"))
                    profURI += "/";

                if (lines.Length > 1)
                {
                    serverMess = lines[1];
                }
            }
        }
        uriloaded = true;

        Game.Log("profuri setted " + profURI);
    }

    /// <summary>
    /// fname("data/u7/", "items") yields "data/u7/user_items.txt?rand=" followed by the clock
    /// value.
    /// </summary>
    public string fname(string uri, string file)
    {
        return uri + "user_" + file + ".txt?rand=" + Clocks.time.ToString();
    }

    /// <summary>
    /// Ignored while a fetch holds the loading flag.
    /// </summary>
    public static void loadMyProfile(Friend pFriend)
    {
        if (!loading)
            instance.StartCoroutine(instance.doloadMyProfile(pFriend));
    }

    /// <summary>
    /// A missing key gives an empty string, so a system whose file is absent receives empty data
    /// instead of a lookup error.
    /// </summary>
    string getField(string pName)
    {
        if (data.ContainsKey(pName)) return data[pName];
        else return string.Empty;
    }

    public IEnumerator doloadMyProfile(Friend pFriend, string pID = "")
    {
        Mage.instance.loader.gameObject.SetActive(true);
        Mage.instance.loader.show();
        string vURI=string.Empty;
        // pID is used only when pFriend is null.
        string fbid = pFriend == null ? pID : pFriend.FBid;

        if (Onliner.isOnline)
        {
            // Passing true adds the copy flag to the path request.
            yield return StartCoroutine(loadProfileURI(fbid, true));
            vURI = profURI;
            // An empty path from the URI request ends this with a message, which hides the loader.
            if (vURI == string.Empty)
            {
                GUID.instance.message(Language.GetValue("INTERNET"), Language.GetValue("NOT_CONNECTED"));
                yield break;
            }
            Debug.Log(vURI);
            // A zip path loads every key from one archive; a folder path loads one text file per
            // key.
            if (vURI.Contains(".zip"))
                yield return StartCoroutine(loadNewProfile(fbid, vURI));
            else
                yield return StartCoroutine(loadOldProfile(fbid, vURI));
        } else
        {
            Mage.instance.loader.hide();
            yield break;
        }
        // Both loaders leave data empty on failure, so nothing is torn down unless a profile
        // arrived.
        if (data==null || data.Count<1)
        {
            Mage.instance.loader.hide();
            yield break;
        }
        // Profile state is reset and current entities are removed before any new data is applied.
        Profile.gameVersion = 0;
        Profile.loaded = false;
        Traning.Stop();
        PlayerEntities.destroyNow();
        // Every serialized field is assigned first and unpacked afterwards. Terrains.doLoadData
        // and Entities.LoadEntities parse the strings assigned here, so unpacking before these
        // lines would read the previous values.
        PlayerEntities.instance.serializedEntities = getField("entities");
        EntityStorage.Serialized = getField("store");
        Mobs.serializedQuests = getField("mobs");
        Terrains.SerializedObjects = getField("terrains");
        Sections.SerializedObjects = getField("sections");
        PlayerItems.instance.serializedItems = getField("items");
        WrapperBase.serializedData = getField("FB");
        Friends.SerializedData = getField("Friends");
        Quests.serializedQuests = getField("quests");
        EntityCar.serializedCar = getField("car");
        Player.instance.serializedProfile = getField("profile");
        StoryList.serializedData = getField("story");
        HiddenObjectProcessor.SerializedData = getField("ho");
        FlowersProcessor.serialized = getField("flowers");
        Gifts.serializedData = getField("gift");
        // Restores the achievement flag that Achives.Start reads to decide whether to call
        // Connect.
        Achives.UnSerialize(getField("ac"));

        // Language loads before any of the unserialize calls below.
        Language.doLoad(getField("lang"));

        StoryList.unSerialize();
        Player.Unserialize();
        PlayerItems.Unserialize();
        WrapperBase.instance.unSerialize();
        EntityCar.Unserialize();
        Friends.instance.unSerialize();
        Gifts.Unserialize();
        Gifts.instance.checkBoxState();

        EntityStorage.instance.lounch(false);
        Mobs.Unserialize();
        Terrains.instance.doLoadData(new JSONObject(Terrains.SerializedObjects));
        Sections.instance.loadData();
        Quests.Unserialize();
        // Entities are built last, after mobs, terrain, sections and quests, and postLoader then
        // gets the same friend argument.
        Entities.LoadEntities(new JSONObject(PlayerEntities.instance.serializedEntities));
        Entities.postLoader(pFriend);

        // The profile is marked loaded and as the player's own farm only after every system is
        // rebuilt.
        Profile.loaded = true;
        Profile.MyFarm = true;
        Control.Enable();
        Game.doGameLoaded();

        if (Mage.instance.loader.gameObject.activeSelf)
            Mage.instance.loader.hide();
    }

    /// <summary>
    /// On success, data is replaced by the zip loader's map; otherwise it stays cleared.
    /// </summary>
    public IEnumerator loadNewProfile(string pID, string pUrl)
    {
        data.Clear();
        zipLoader z = new zipLoader();
        yield return StartCoroutine(z.load(pUrl, pID));
        if (z.doneNorm)
        {
            data = z.loaded;
        }
    }

    /// <summary>
    /// Fetches one file per Profile.keys entry, in order. A missing entities or items file clears
    /// data and stops; other missing files are stored as empty strings. Profile.keys must not
    /// repeat a key, since Dictionary.Add throws on a duplicate.
    /// </summary>
    public IEnumerator loadOldProfile(string pID, string pUrl)
    {
        int cntFail = 0;
        loading = true;
        bool loaded = true;
        WWW ewww = null;
        data.Clear();
        foreach (string s in Profile.keys)
        {
            ewww = new WWW(fname(pUrl, s));
            yield return ewww;
            if (ewww == null || !string.IsNullOrEmpty(ewww.error) || string.IsNullOrEmpty(ewww.text))
            {
                cntFail++;
                Debug.Log(s + " not found");
                if (s == "entities" || s == "items")
                {
                    Profile.MyFarm = false;
                    GUID.instance.message(Language.GetValue("INTERNET"), Language.GetValue("NOT_CONNECTED"));
                    data.Clear();
                    loaded = false;
                    break;
                }
                else data.Add(s, string.Empty);
            }
            else
                data.Add(s, ewww.text);

            if (ewww.text == string.Empty) Debug.Log(s + " empty");
            // The eleventh failure stops the loop with an error, even if only optional files
            // failed.
            if (cntFail > 10)
            {
                Game.ErrorWhileLoading = true;
                GUID.instance.message(Language.GetValue("INTERNET"), Language.GetValue("NOT_CONNECTED"));
                loaded = false;
                break;
            }
        }
        // Reached after either break as well, so the flag is released on every failure path.
        loading = false;
    }

    public static void Load(Friend pFriend)
    {
        if (!loading)
            instance.StartCoroutine(instance.doLoad(pFriend));
    }


    /// <summary>
    /// Visits a friend's farm. The player's own profile is saved first, then five keys are fetched
    /// from the friend's folder. Only the world parts are rebuilt, with MyFarm set to false.
    /// </summary>
    public IEnumerator doLoad(Friend pFriend)
    {
        if (!loading)
        {
            Mage.instance.loader.gameObject.SetActive(true);
            Mage.instance.loader.show();
            string vURI=string.Empty;
            Profile.instance.saveNow(true, false, "goToFriend");

            loading = true;
            bool loaded = true;
            WWW ewww = null;
            if (Onliner.isOnline)
            {
                data.Clear();
                string[] keys = new string[] { "entities", "mobs", "profile", "sections", "terrains" };

                uriloaded = false;
                // Started without yield and then polled through uriloaded; passing false leaves
                // out the copy parameter.
                StartCoroutine(loadProfileURI(pFriend.FBid, false));
                while (!uriloaded) yield return null;
                vURI = profURI;
                if (vURI != string.Empty)
                {

                    foreach (string s in keys)
                    {
                        string addr = fname(vURI, s);
                        ewww = new WWW(addr);
                        while (!ewww.isDone && string.IsNullOrEmpty(ewww.error)) yield return null;

                        // An empty reply, or one under 10 characters, counts as a failure. One
                        // failed key abandons the visit before anything in the current world is
                        // destroyed.
                        if (ewww == null || string.IsNullOrEmpty(ewww.text) || ewww.text.Length<10)
                        {
                            Game.ErrorWhileLoading = true;
                            Game.Log(s +" empty error:"+ewww.error + " by address ["+addr+"]");
                           GUID.instance.message(Language.GetValue("INTERNET"), Language.GetValue("NOT_CONNECTED")+" ..");
                            loaded = false;
                            break;
                        }
                        else data.Add(s, ewww.text);
                    }
                }
                else loaded = false;
                if (loaded)
                {             
                    // Teardown waits for the end of the frame before destroying entities and
                    // flowers.
                    yield return new WaitForEndOfFrame();

                    Profile.MyFarm = false;
                    Profile.curFriend = pFriend;

                    PlayerEntities.destroyNow();
                    FlowersProcessor.killAll();

                    // Direct indexing cannot miss a key here, because loaded stays true only if
                    // all five keys were added.
                    PlayerEntities.instance.serializedEntities = data["entities"];
                    Mobs.serializedQuests = data["mobs"];
                    Terrains.SerializedObjects = data["terrains"];
                    Sections.SerializedObjects = data["sections"];

                    Mobs.Unserialize();
                    Terrains.instance.doLoadData(new JSONObject(Terrains.SerializedObjects));
                    Sections.instance.loadData();
                    Entities.LoadEntities(new JSONObject(PlayerEntities.instance.serializedEntities));

                    DragButton.instance.init("but_ico_home");
                    Entities.postLoader(pFriend);
                    Control.Enable();
                    Game.doGameLoaded();
                }
                // Cleared on both the success and the failure path of the online branch.
                loading = false;
            }
            else 
            {
                GUID.instance.message(Language.GetValue("INTERNET"), Language.GetValue("NOT_CONNECTED")+" ...");
                loading = false;
            }

            if (Mage.instance.loader.gameObject.activeSelf)
                Mage.instance.loader.hide();
        }
    }

    /// <summary>
    /// Requests the path stored under "tr" plus the device's unique identifier; the result is left
    /// in profURI for the caller.
    /// </summary>
    public IEnumerator CheckTransfer()
    {
        netProfID = "tr" + SystemInfo.deviceUniqueIdentifier.ToString();
        yield return StartCoroutine(loadProfileURI(netProfID, false));
    }

    void reAuthorized()
    {
        netProfID = string.Empty;
    }
}
