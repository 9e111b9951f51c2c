/*
 * Runs the casino building: the first one to launch becomes the static instance, it shows a
 * free-spin label while the free-game time has passed, and it opens the casino window when
 * clicked. LoadParameters restores the ID, state, next free game time and first-game flag from
 * JSON, and Serialize writes them back in the same keys. Start calls lounch, which sets instance,
 * falls back to defaultState and calls Show. The static IsFreeGame property reads through
 * instance, so it only works once lounch has assigned it.
 */
using System;
using UnityEngine;

public class EntityCasino : EntityBase {
    /// <summary>
    /// Delay added to Clocks.time when a free game is used up, in the same units Clocks.time uses.
    /// </summary>
    private const long _FREE_GAME_TIMER = 84400;

    public static EntityCasino instance;

    /// <summary>
    /// Defaults to 0, so until it is loaded or reset, IsFreeGame is true whenever Clocks.time is at
    /// least 0.
    /// </summary>
    private long _nextFreeGameTime;
    
    private static bool isFirstGame = true;
    public static bool IsFirstGame { get { return isFirstGame; } set { isFirstGame = value; } }

    public static bool IsFreeGame {
        get { return (Clocks.time >= instance._nextFreeGameTime) ? true : false; }
        // Setting false starts a new wait of _FREE_GAME_TIMER from now. Setting true only logs, so
        // the timer never ends early.
        set {
            if (value) {
                Debug.Log("Depricated to set true IsFreeGame");
            } else {
                instance._nextFreeGameTime = Clocks.time + _FREE_GAME_TIMER;
            }
        }
    }

    public GameObject freeSpinLabel;

    public static GameObject GetGameObject() {
        return instance.gameObject;
    }

    public override void AfterWake() {
        WhoAmI = EntityTypes.BUILDING;
    }

    public override void Show() {
        if (texturedObject != null && !texturedObject.activeSelf) {
            texturedObject.SetActive(true);
        }

        if (IsFreeGame) {
            freeSpinLabel.gameObject.SetActive(true);
        } else {
            freeSpinLabel.gameObject.SetActive(false);
        }
    }

    public override void Hide() {
        if (texturedObject != null && texturedObject.activeSelf) {
            texturedObject.SetActive(false);
        }
        freeSpinLabel.gameObject.SetActive(false);
    }

    public override void LoadParameters(JSONObject data) {
        stop();

        if (data.HasField("ID")) {
            ID = data.GetField("ID").str;
        }

        if(data.HasField("state")) {
            ChangeState(data.GetField("state").str);
            currentSituation = null;
        }

        // An empty string keeps the current value. Any other non-numeric text makes Int64.Parse
        // throw.
        if (data.HasField("nextFreeGameTime") && data.GetField("nextFreeGameTime").str != String.Empty) {
            _nextFreeGameTime = Int64.Parse(data.GetField("nextFreeGameTime").str);
        }

        // Only the key's presence matters, not its value. Serialize writes the key only when the
        // flag is true, so the flag survives a save and load.
        if (data.HasField("IsFirstGame")) {
            isFirstGame = true;
        } else {
            isFirstGame = false;
        }
    }

    public override JSONObject Serialize() {
        JSONObject rval = new JSONObject(JSONObject.Type.OBJECT);
        rval.AddField("asset", gameObject.name);
        rval.AddField("ID", ID);

        rval.AddField("nextFreeGameTime", _nextFreeGameTime.ToString());
        
        if (isFirstGame) {
            rval.AddField("IsFirstGame", "1");
        }

        if (currentState != null) {
            rval.AddField("state", currentState.name);
        }

        return rval;
    }

    void Start() {
        lounch();
    }

    public override void lounch(bool forcibly = false) {
        // Later instances launch normally but never replace the first one as instance.
        if (instance == null) {
            instance = this;
        }
        lounched = true;

        if (currentState == null || currentState.name == String.Empty) {
            ChangeState(defaultState);
        }

        Show();
    }

    public override PlaintState ActionState() { return PlaintState.NONE; }

    public override bool setJob(string pName) { return false; }
    public override bool IsReadyForDrop(DropType dropType = DropType.FIELD) { return false; }
    public override void harvest() { }
    public override void boost() { }
    public override int boostPrice() { return 0; }

    public override void ChangeState(string stateName) {
        currentState = GetStateByName(stateName);
        if (currentState == null) {
            return;
        }

        // Assumes the state has at least one situation with at least one view, and plays the first
        // one.
        PercentView view = currentState.situations[0].views[0];

        if (view != null) {
            playAnimation(view);
        }
    }

    public override void NextState() { }
    public override bool revert { get; set; }

    public override void stop() { }
    public override void AttachToParent() { }

    public override void ChangeViewState(AnimationSituation pSituation) { }

    public override void placed() { afterPlaced(); }

    public override void OnClick() {
        if (currentState == null) { return; }

        // A state whose PlayerLevel is above the player's level shows a message instead of the
        // window.
        if (currentState.PlayerLevel > Player.instance.level) {
            GUID.instance.DisabledYet("CASINO_NAME", Language.GetValue("BULDING_LVL_FAIL", currentState.PlayerLevel.ToString(), String.Empty));
            return;
        }

        GUID.instance.casinoWindow.visible = true;
    }
}
