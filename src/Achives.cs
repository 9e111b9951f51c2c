/*
 * Reads a tab-separated table of achievement tags, picks the column for the running game, and
 * passes gameplay events on to the NerdGPG achievement service. Callers queue events through the
 * static RegisterEvent, which merges them by name and type. Update drains that queue one event per
 * second through ProgressEvent, which unlocks or increments matching achievements by ID. Nothing
 * is queued unless Connected holds, so authentication through Connect and OnAuthCB and the loaded
 * achievement list must come first. The static _connected flag is saved through Serialize and
 * UnSerialize, and Start reconnects when it is set.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using System;

/// <summary>
/// One table row: the tag in the first cell gives the type, item name and threshold, and the game's
/// cell gives the achievement ID.
/// </summary>
[Serializable]
public class Achieve
{
    public string ItemName;
    public int itemCount;
    public AchieveType aType;
    public string ID;
    /// <summary>
    /// Parses "wood-10" into COLLECT, "wood", 10 and "house:3" into ENTITY, "house", 3. The dash is
    /// tested first, so "a-b:3" splits into "a" and "b:3", whose count fails to parse and stays 0.
    /// A tag without exactly two parts, like "x" or "a-b-c", becomes NONE with no item name.
    /// </summary>
    public Achieve(string pTag, string pID)
    {
        string[] keys = null;
        if (pTag.Contains("-"))
        {
            keys = pTag.Split('-');
            aType = AchieveType.COLLECT;
        }
        else if (pTag.Contains(":"))
        {
            keys = pTag.Split(':');
            aType = AchieveType.ENTITY;
        }

        if (keys!=null && keys.Length==2)
        {
            ItemName = keys[0].ToString().Trim();
            // A count that does not parse leaves itemCount at 0, which any ENTITY count meets.
            int.TryParse(keys[1], out itemCount);
        }
        else
        {
            aType = AchieveType.NONE;
        }

        ID = pID.Trim();
    }

    public override string ToString()
    {
        // The count shows only when above 1, so "wood-10" with ID "x" prints "COLLECT 10 wood  x".
        return aType.ToString()+" "+(itemCount>1 ? itemCount.ToString()+" ":string.Empty)+ItemName + "  " +ID;
    }
}

/// <summary>
/// Pending progress for one item name and type; count starts at 1 and grows as RegisterEvent merges
/// duplicates into it.
/// </summary>
public class achieveEvent
{
    public string name;
    public int count = 1;
    public AchieveType type = AchieveType.NONE;

    public achieveEvent(string pName, AchieveType pType) { name = pName; type = pType; } 

    public override string ToString()
    {
        return type.ToString() + " " + name + " count: " + count.ToString();
    }
}

public class Achives : MonoBehaviour {

    public TextAsset settings;
    /// <summary>
    /// Keyed by the tag cell; stays null when the game has no column, which keeps Connected false.
    /// </summary>
    Dictionary<string, Achieve> achieves;

    public static Achives instance;

    /// <summary>
    /// Set once an authentication succeeds and restored through UnSerialize; Start calls Connect
    /// when it is true.
    /// </summary>
    static bool _connected = false;

    void Awake()
    {
        instance = this;
    }

	// Use this for initialization
	void Start () {
       // Social.Active is set before Connect so that authentication goes through GPGSocial.
       Social.Active = new GPGSocial();
        if (_connected) Connect();

        string[] szMass = settings.text.Split('\r'); // '\r' conv from IOS os EOL

        // iCol is 0 on the first row, so that row is always read as the header and later rows as
        // data; column 0 holds the tags and never counts as the game column.
        int iCol = 0;
        achieves = new Dictionary<string, Achieve>();
        foreach(string s in szMass)
        {
            string[] cells = s.Split('\t');
            
            if (iCol == 0)
            {
                int column = 0;
                foreach (string t in cells)
                {
                    // Case- and space-insensitive, so a header cell " Farm " matches a game name
                    // "farm".
                    if (t.Trim().ToUpper() == Game.gameName.Trim().ToUpper())
                    {
                        iCol = column;
                        break;
                    }
                    else column++;
                }

                if (iCol == 0)
                {
                    Game.Log("have not achives for " + Game.gameName);
                    // With a null dictionary Connected is false, so no event is queued, and
                    // getAchiveByTag finds nothing.
                    achieves = null;
                    return;
                }
            }
            else
            {
                // Rows too short for the game column, or with an empty cell there, are skipped; a
                // repeated tag overwrites the earlier row.
                if (iCol < cells.Length && !string.IsNullOrEmpty(cells[iCol]))
                    achieves[cells[0]] = new Achieve(cells[0], cells[iCol]);
            }
        }
	}

    /// <summary>
    /// When not authenticated this only starts authentication, and a later call is needed to open
    /// the board. Otherwise the tag is looked up by item name and its ID is passed on.
    /// </summary>
    public void doShowStates(string pStat)
    {
        Debug.Log("doShowStates " + pStat);
        if (!Social.localUser.authenticated) Connect();
        else
        {
            Achieve a = getAchiveByTag(pStat);
            if (a!=null)
            {
                NerdGPG.Instance().showLeaderBoards(a.ID);
            }
            else
            {
                Debug.Log("board " + pStat + " not found");
            }
        }
    }

    /// <summary>
    /// Linear search by item name; if several rows share a name, the first one the dictionary
    /// yields wins.
    /// </summary>
    public Achieve getAchiveByTag(string pName)
    {
        if (achieves == null) return null;
        foreach (Achieve a in achieves.Values)
        {
            if (a.ItemName == pName) return a;
        }
        return null;
    }

    public GPGAchievement getAchieveByID(string pID)
    {
        foreach (GPGAchievement g in NerdGPG.Instance().acList)
        {
            if (g.id == pID) return g;
        }
        return null;
    }

    public static void showAchives()
    {
        if (!Social.localUser.authenticated) Connect();
        else Social.ShowAchievementsUI();
    }

    /// <summary>
    /// Authenticates first; once authenticated, reloads the achievement list only while it is still
    /// empty.
    /// </summary>
    public static void Connect()
    {
        Debug.Log("Connect " + Social.localUser.authenticated);
        if (!Social.localUser.authenticated) instance.doConnect();
        else if (NerdGPG.Instance().acList.Count < 1) instance.LoadAchivesList();
    }

    /// <summary>
    /// True only when the table loaded, the user is authenticated and the service's achievement
    /// list is non-empty; RegisterEvent drops events otherwise.
    /// </summary>
    public static bool Connected
    {
        get
        {
            if (instance == null || instance.achieves == null) return false;
            if (!Social.localUser.authenticated) return false;
            if (NerdGPG.Instance().acList.Count < 1) return false;
            return true;
        }
    }


    void doConnect()
    {
        Social.localUser.Authenticate(OnAuthCB);
    }

    private void LoadAchivesList()
    {
        Social.LoadAchievements(OnLoadAC);
    }

    public static string Serialize()
    {
        return _connected ? "1" : string.Empty;
    }

    public static void UnSerialize(string pData)
    {
        _connected = !string.IsNullOrEmpty(pData);
    }

    /// <summary>
    /// Shared queue of merged events waiting for Update.
    /// </summary>
    static List<achieveEvent> events = new List<achieveEvent>();

    /// <summary>
    /// Countdown for Update: -10 means idle, each registration sets 1, and values from 0 down to -5
    /// mark the quiet period before a list reload.
    /// </summary>
    static float timer = -10;

    public static void RegisterEvent(string pItemName, AchieveType pType = AchieveType.COLLECT, int pCount = 1)
    {
        Game.Log("RA "+pType.ToString() + " " + pCount.ToString() + " " + pItemName);
        if (!Connected) return;

        RegisterEvent(new achieveEvent(pItemName, pType) { count = pCount });
    }

    public static void RegisterEvent(achieveEvent pEvent)
    {
        if (!Connected) return;

        Game.Log("RE " + pEvent.ToString());
        // Each registration restarts the one-second delay before the next event is processed.
        timer = 1;

        // Merging example: COLLECT "wood" with count 3, then 2, leaves one queued event with count
        // 5.
        foreach (achieveEvent e in events)
        {
            if (e.name == pEvent.name && e.type == pEvent.type)
            {
                e.count += pEvent.count;
                return;
            }
        }
        events.Add(pEvent);
    }

    void ProgressEvent(achieveEvent e)
    {
        Debug.Log("PE "+e.ToString());

        // For ENTITY events, the current number of player entities with that name replaces the
        // count, but only when there are two or more.
        if (e.type == AchieveType.ENTITY)
        {
            EntityBase[] all = PlayerEntities.getEnteties(e.name);
            if (all != null && all.Length > 1)
                e.count = all.Length;
        }

        foreach (Achieve a in achieves.Values)
        {
            if (e.name == a.ItemName)
            {
                if (e.type == AchieveType.ENTITY)
                {
                    Debug.Log("PEE ac:" + a.ToString() + " evt:" + e.ToString());
                    // Unlocks once the count reaches the tag's threshold, e.g. 3 houses against
                    // "house:3"; the ID must be in the service's loaded list.
                    if (e.count >= a.itemCount)
                    {
                        GPGAchievement g = getAchieveByID(a.ID);
                        if (g!=null)
                            NerdGPG.Instance().unlockAchievement(a.ID, OnSubmitScore);
                        else Debug.Log("ac " + a.ID + " not founded");
                    }
                } else
                if (e.type == AchieveType.UNLOCK)
                {
                    // UNLOCK events are only logged.
                    Debug.Log("PEU ac:" + a.ToString() + " evt:" + e.ToString());
                } else
                {
                    // COLLECT and NONE events reach this branch and increment a not-yet-completed
                    // achievement by the merged count.
                    Debug.Log("RC "+ a.ID);
                    GPGAchievement g = getAchieveByID(a.ID);
                    if (g != null && !g.completed)
                        NerdGPG.Instance().incrementAchievement(g.id, e.count, OnSubmitScore);
                    else
                    {
                        Debug.Log("achieve empty!");
                    }
                }
            }
        }
    }

    void Update()
    {
        // Example: a registration sets timer to 1. About a second later it falls into (-1, 0], one
        // event is processed and timer goes back to 1. Once the queue is empty, timer keeps
        // falling; at -5 the list is reloaded once and timer parks at -10.
        if (timer >= -5)
        {
            timer -= Time.deltaTime;
            if (timer > -1 && timer <= 0)
            {
                if (events.Count > 0)
                {
                    timer = 1;
                    achieveEvent e = events[0];
                    // Removed before processing, so an event registered during ProgressEvent is
                    // queued as a new entry.
                    events.Remove(e);
                    ProgressEvent(e);
                }
            }

            if (timer <= -5)
            {
                timer = -10;
                LoadAchivesList();
            }
        }
    }

    void OnAuthCB(bool result)
    {
        Debug.Log("GPG: Got Login Response: " + result);
        // Success persists the flag and fetches the achievement list that Connected needs.
        if (result) _connected = true;
        if (result) instance.LoadAchivesList();
    }

    public void OnSubmitScore(bool result)
    {
        Debug.Log("GPG: OnSubmitScore: " + result);
    }

    public void OnSubmitAC(bool result)
    {
        Debug.Log("GPG: OnSubmitAchievement " + result);
        if (result)
            LoadAchivesList();
    }

    /// <summary>
    /// Only logs the count; Connected checks NerdGPG's acList, not this array.
    /// </summary>
    void OnLoadAC(IAchievement[] achievements)
    {
        Debug.Log("GPG: Loaded Achievements: " + achievements.Length);
    }
}
