/*
 * Runs a repeating ship cycle at a dock that unlocks at player level 11: six hours of waiting,
 * then six hours docked, while a set of tourists each carry a task. Timestamps from Clocks.time
 * are loaded or created in LoadParameters or OnLevelUp. After that, FixedUpdate drives
 * UpdateCurrentTimerAndStates, which switches between WAITING and TASK, sets the ShipController
 * state and shows or hides tourists. MakeTask records finished tourists and ends the stay early
 * once all are done. Serialize writes the timestamps and per-tourist flags back under the keys
 * LoadParameters reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EntityWharf : EntityBase {

    private const long SHIP_ARRIVAL_TIMER = 21600; // 6 hours
    private const long SHIP_STAYING_TIMER = 21600; // 6 hours
    public const int LEVEL_TO_OPEN = 11;
    /// <summary>
    /// Grace period after a phase change before the ship is set to AWAY or STOP, measured as how
    /// much of the six-hour window has passed; e.g. 21570 s left while waiting means 30 s have
    /// passed, which exceeds 25.
    /// </summary>
    private const int SHIP_FLOW_TIME = 25; // 25 secs.
    /// <summary>
    /// Seconds; both the delay before the departure message is shown and the lower bound on the
    /// remaining stay that can trigger it.
    /// </summary>
    private const float MIN_TIME_TO_NOTIFY_USER_ABOUT_DEPARTURE = 60;
    /// <summary>
    /// Thirty minutes in seconds: the departure warning can start only once less than this remains.
    /// </summary>
    private const long TIME_TO_NOTIFY = 30 * 60;

    /// <summary>
    /// Set by the first wharf to run lounch; GetGameObject and OnShipStop read it.
    /// </summary>
    public static EntityWharf instance;

    private enum WharfState {
        WAITING = 0,
        TASK = 1
    }

    /// <summary>
    /// Parallel to touristsTaskDone: index i of both arrays refers to the same tourist, so
    /// touristsTaskDone must be at least as long as myTourists.
    /// </summary>
    public EntityTourist[] myTourists;
    public bool[] touristsTaskDone;

    WharfState wharfState = WharfState.WAITING;

    /// <summary>
    /// long.MinValue marks that no schedule exists yet; Serialize and OnLevelUp test for it.
    /// </summary>
    long nextArrivalTime = long.MinValue;
    long nextEscapeTime = long.MinValue;

    /// <summary>
    /// Gates FixedUpdate: the cycle runs only once a schedule exists, from save data,
    /// UpdateWharfNextTimers or OnLevelUp.
    /// </summary>
    private bool isLoaded = false;
    bool isUserNotifiedAdoutShipDeparture = false;

    public bool isTask
    {
        get
        {
            if (wharfState == WharfState.TASK) return true;
            return false;
        }
    }

    public bool showArrivalNotification;

    /// <summary>
    /// Clears every tourist's done flag and calls execQuest(true) on each; used when a visit is
    /// caught up on or ends.
    /// </summary>
    void ResetTask() {
        for (int i = 0; i < myTourists.Length; ++i) {
            touristsTaskDone[i] = false;
            myTourists[i].execQuest(true);
        }
    }

    /// <summary>
    /// Marks the given tourist done and counts all flags in one pass; a tourist not in myTourists
    /// changes nothing, but the count is still taken. When every flag is set, the reward window
    /// opens and nextEscapeTime becomes now, so during a stay the next FixedUpdate sends the ship
    /// away early.
    /// </summary>
    public void MakeTask(EntityTourist tourist) {
        int doneCount = 0;
        for (int i = 0; i < myTourists.Length; ++i) {
            if (tourist == myTourists[i]) {
                touristsTaskDone[i] = true;
            }
            if (touristsTaskDone[i]) doneCount++;
        } 
        if (doneCount == myTourists.Length) {
            GUID.instance.wharfRewardWindow.visible = true;
            nextEscapeTime = Clocks.time;
        }
    }

    /// <summary>
    /// Grants one of each listed item, credited to this object.
    /// </summary>
    public void GetReward() {
        PlayerItems.AddItem("metal", 1, gameObject);
        PlayerItems.AddItem("icon_saw", 1, gameObject);
        PlayerItems.AddItem("icon_pick", 1, gameObject);
        PlayerItems.AddItem("icon_axe", 1, gameObject);
        PlayerItems.AddItem("icon_shovel", 1, gameObject);
    }

    public static GameObject GetGameObject() {
        return instance.gameObject;
    }

    /// <summary>
    /// Subscribes OnLevelUp to level changes and starts with the ship away and every tourist
    /// relaunched and deactivated.
    /// </summary>
    public override void AfterWake()
    {
        WhoAmI = EntityTypes.BUILDING;
        Player.LevelUpEvent += OnLevelUp;
        ShipController.Instance.SetShipState(ShipController.ShipState.AWAY);
        SwitchTourists(false, reset: true);
    }

    public override void Show()
    {
        if (texturedObject != null && !texturedObject.activeSelf) {
            texturedObject.SetActive(true);
        }
    }

    public override void Hide()
    {
        if (texturedObject != null && texturedObject.activeSelf) {
            texturedObject.SetActive(false);
        }
    }

    /// <summary>
    /// Either timestamp key marks the schedule as loaded; long.Parse throws on text that is not a
    /// number. Done flags are read from keys t0, t1 and so on, as the strings Serialize writes.
    /// UpdateWharfNextTimers then reconciles the saved times with the current clock.
    /// </summary>
    public override void LoadParameters (JSONObject data)
    {
        Debug.Log("Loading wharf");
        if(data.HasField("ID")) ID = data.GetField("ID").str; 
        if (data.HasField("nextArrive")) {
            nextArrivalTime = long.Parse(data.GetField("nextArrive").str);
            isLoaded = true;
        }
        if (data.HasField("nextEscape")) {
            nextEscapeTime = long.Parse(data.GetField("nextEscape").str);
            isLoaded = true;
        }
        for (int i = 0; i < touristsTaskDone.Length; ++i) {
            var key = "t" + i.ToString();
            if (data.HasField(key)) {
                touristsTaskDone[i] = bool.Parse(data.GetField(key).str);
            }
        }

        UpdateWharfNextTimers();
    }

    /// <summary>
    /// Schedule and tourist flags are saved only once the wharf is unlocked, and the times only as
    /// a pair; bool.ToString writes the True/False text that bool.Parse reads back.
    /// </summary>
    public override JSONObject Serialize ()
    {
        JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
        data.AddField("asset", name);
        data.AddField("ID", ID);

        if (ISWharfAvailable) {
            if (nextArrivalTime != long.MinValue && nextEscapeTime != long.MinValue) {
                data.AddField("nextArrive", nextArrivalTime.ToString());
                data.AddField("nextEscape", nextEscapeTime.ToString());
            }
            for (int i = 0; i < touristsTaskDone.Length; ++i) {
                data.AddField("t" + i.ToString(), touristsTaskDone[i].ToString());
            }
        }

        return data;
    }

    void Start()
    {
        lounch();
    }

    /// <summary>
    /// Only the first wharf to run becomes instance; state falls back to defaultState when none is
    /// set or its name is empty.
    /// </summary>
    public override void lounch(bool forcibly = false)
    {
        if (instance == null) {
            instance = this;
        } 

        if (currentState == null || currentState.name == string.Empty){
            ChangeState(defaultState);
        }
    }

    public override PlaintState ActionState()
    {
        return PlaintState.NONE;
    }

    public override bool setJob(string pName){
        return false;
    }

    public override bool IsReadyForDrop(DropType dropType = DropType.FIELD) {
        return false;
    }
    public override void harvest(){}

    public override void boost(){
        // Once paid, arrival is set to now, so the next FixedUpdate switches to docked; too few
        // rubies open the bank instead.
        int price = boostPrice();
        if (price != 0 && !PlayerItems.RemoveItem("ruby", price, gameObject, "boost")) {
            StartCoroutine(GUID.instance.notEnoughtDelay("ruby", price - PlayerItems.itemCount("ruby"), "Speed-up"));
            return;
        }
        nextArrivalTime = Clocks.time;
    }
    
    /// <summary>
    /// One ruby per half hour of the current timer, plus one; e.g. 5000 s left gives 5000/1800 + 1
    /// = 3.78, cast down to 3 rubies. Free while training is active.
    /// </summary>
    public override int boostPrice(){
        float time=currentTimer;
        if (Traning.Active) return 0;
        return (int)(time/1800+1);
    }

    /// <summary>
    /// Plays the first view of the first situation of the new state; an unknown name leaves
    /// currentState null and plays nothing.
    /// </summary>
    public override void ChangeState(string stateName)
    {
        currentState = GetStateByName(stateName);
        if (currentState != null) {
            PercentView view = currentState.situations[0].views[0];
            if (view != null) { playAnimation(view); }
        }
    }

    /// <summary>
    /// Without loaded times, a fresh schedule is started only if the wharf is already unlocked;
    /// otherwise OnLevelUp starts it later.
    /// </summary>
    private void UpdateWharfNextTimers() {
        if (!isLoaded) {
            if (ISWharfAvailable) {
                nextArrivalTime = Clocks.time + SHIP_ARRIVAL_TIMER;
                nextEscapeTime = nextArrivalTime + SHIP_STAYING_TIMER;
                isLoaded = true;
            }
            return;
        }
        // At least one saved time is still ahead. A passed arrival means the ship is docked now.
        if (Clocks.time < nextArrivalTime || Clocks.time < nextEscapeTime) {
            if (nextArrivalTime <= Clocks.time) {
                wharfState = WharfState.TASK;
            }
            else {
                wharfState = WharfState.WAITING;
                ShipController.Instance.SetShipState(ShipController.ShipState.AWAY);
            }
            return;
        }
        // Both saved times have passed: tourist tasks are cleared and the schedule is rebuilt on a
        // 12-hour cycle anchored at the saved arrival.
        ResetTask();
        
        // Example: saved arrival T, now T+50000. count = 50000/43200 = 1 and timeToNextShip =
        // 2*43200 - 50000 = 36400, so nextArrivalTime becomes T+86400.
        long count = (Clocks.time - nextArrivalTime) / (SHIP_ARRIVAL_TIMER + SHIP_STAYING_TIMER);
        long timeToNextShip = ((count + 1) * (SHIP_ARRIVAL_TIMER + SHIP_STAYING_TIMER)) - (Clocks.time - nextArrivalTime);

        nextArrivalTime = Clocks.time + timeToNextShip;

        // More than six hours to the next arrival means the clock is in the docked half of the
        // cycle. In the example, 36400 > 21600, so the ship is docked and leaves at T+64800, 14800
        // s from now. Otherwise it is waiting, and the stay follows that arrival.
        if (nextArrivalTime - SHIP_ARRIVAL_TIMER > Clocks.time) {
            wharfState = WharfState.TASK;
            nextEscapeTime = nextArrivalTime - SHIP_ARRIVAL_TIMER;
        }
        else {
            ShipController.Instance.SetShipState(ShipController.ShipState.AWAY);
            wharfState = WharfState.WAITING;
            nextEscapeTime = nextArrivalTime + SHIP_STAYING_TIMER;
        }
    }

    /// <summary>
    /// Returns the time left in the current phase and sets percent as the share of the six-hour
    /// window used; e.g. 5400 s left gives (1 - 0.25)*100 = 75. Returns empty once the time is
    /// overdue.
    /// </summary>
    public override string timeToReady()
    {
        float time = 0;
        if (wharfState == WharfState.WAITING) {
            time = nextArrivalTime - Clocks.time;
            percent = (1- time / SHIP_ARRIVAL_TIMER) * 100;
            
        } else { // TASK        
            time = nextEscapeTime - Clocks.time;
            percent = (1 - time / SHIP_ARRIVAL_TIMER) * 100;
        }
        if (time < 0) { return string.Empty; }
        return Clocks.secToStr(time);
    }

    /// <summary>
    /// Enabling shows only tourists whose task is not done and puts each into start, relaunching
    /// first when reset is set. Disabling covers all tourists: onlyHide keeps their objects active
    /// and only hides them; otherwise the objects are deactivated.
    /// </summary>
    public void SwitchTourists(bool enable, bool onlyHide = false, bool reset = false) {
        if (enable) {
            for (int i = 0; i < myTourists.Length; ++i) {
                if (!touristsTaskDone[i]) {
                    myTourists[i].gameObject.SetActive(enable);
                    if (reset) {
                        myTourists[i].lounch(true);
                        myTourists[i].ChangeState("start");
                    }
                    else {
                        myTourists[i].ChangeState("start");
                    }
                    myTourists[i].Show();
                }
            }
        }
        else {
            for (int i = 0; i < myTourists.Length; ++i) {
                if (reset) { myTourists[i].lounch(true); }
                if (onlyHide) {
                    myTourists[i].Hide();
                    continue;
                } else {
                    myTourists[i].gameObject.SetActive(false);
                }
                
            }
        }
    }

    /// <summary>
    /// Waits 0.7 s, then activates one pending, inactive tourist per frame; tourists that are
    /// already active or done are skipped.
    /// </summary>
    public IEnumerator SwitchOnTouristsCoroutine() {
        yield return new WaitForSeconds(0.7f); // Arrival time
        int i = 0;
        while (i < myTourists.Length) {
            if (!touristsTaskDone[i] && !myTourists[i].gameObject.activeSelf) {
                myTourists[i].gameObject.SetActive(true);
                myTourists[i].lounch(true);
                myTourists[i].ChangeState("start");
                myTourists[i].Show();
            }
            yield return null;
            ++i;
        }
    }

    /// <summary>
    /// Starts the staggered tourist appearance and, if showArrivalNotification is set, shows an
    /// arrival message pointing at the wharf.
    /// </summary>
    public void OnShipStop() {
        StartCoroutine(SwitchOnTouristsCoroutine());
        if (showArrivalNotification) {
            GUID.instance.messageWindow.init("SHIP_NAME", "WHARF_ARR_MSG", "WHARF_SHOW", instance.gameObject);
            GUID.instance.messageWindow.visible = true;
        }
    }

    private void UpdateCurrentTimerAndStates() {
        // Waiting: once more than SHIP_FLOW_TIME of the six hours has passed and the ship is not
        // yet AWAY, tourists are hidden and tasks reset, which leaves time for the departure
        // animation.
        if (wharfState == WharfState.WAITING) {
            currentTimer = nextArrivalTime - Clocks.time;
            if (ShipController.Instance.GetShipState() != ShipController.ShipState.AWAY && (SHIP_ARRIVAL_TIMER - (nextArrivalTime - Clocks.time) > SHIP_FLOW_TIME)) {
                SwitchTourists(false);
                ShipController.Instance.SetShipState(ShipController.ShipState.AWAY);
                ResetTask();
            }

            // Arrival: the stay is measured from the scheduled arrival, not from now, so a late
            // frame does not lengthen it.
            if (Clocks.time >= nextArrivalTime) {
                ShipController.Instance.SetShipState(ShipController.ShipState.ARRIVING);
                wharfState = WharfState.TASK;
                nextEscapeTime = nextArrivalTime + SHIP_STAYING_TIMER;
                if (GUID.instance.wharfWindow.gameObject.activeSelf) {
                    WharfWindow.instance.visible = false;
                }
            }
        } else { // TASK
            // Docked: after the flow time the ship is set to STOP and tourists are shown; the
            // escape check keeps this from firing once time is up.
            currentTimer = nextEscapeTime - Clocks.time;
            if (ShipController.Instance.GetShipState() != ShipController.ShipState.STOP && (SHIP_ARRIVAL_TIMER - (nextEscapeTime - Clocks.time) > SHIP_FLOW_TIME) && (nextEscapeTime >= Clocks.time)) {
                ShipController.Instance.SetShipState(ShipController.ShipState.STOP);
                SwitchTourists(true, reset: true);
            }
            // Departure: the next arrival is set six hours after the escape time, whether the stay
            // ran out or MakeTask ended it early.
            if (Clocks.time >= nextEscapeTime) {
                SwitchTourists(false);
                wharfState = WharfState.WAITING;
                nextArrivalTime = nextEscapeTime + SHIP_ARRIVAL_TIMER;
                ShipController.Instance.SetShipState(ShipController.ShipState.DEPARTURE);
                ResetTask();
                isUserNotifiedAdoutShipDeparture = false;
                if (GUID.instance.wharfWindow.gameObject.activeSelf) {
                    WharfWindow.instance.visible = false;
                }
            }
            long currentEscapeTimer = nextEscapeTime - Clocks.time;
            // Fires once a visit, when between 60 s and 30 min remain; the flag is cleared as the
            // ship leaves. The message appears 60 s later.
            if (!isUserNotifiedAdoutShipDeparture && currentEscapeTimer > MIN_TIME_TO_NOTIFY_USER_ABOUT_DEPARTURE && currentEscapeTimer < TIME_TO_NOTIFY) {
                StartCoroutine(NotifyUserAboutDeparture());
                isUserNotifiedAdoutShipDeparture = true;
            }
        }
    }

    private IEnumerator NotifyUserAboutDeparture()
    {
        yield return new WaitForSeconds(MIN_TIME_TO_NOTIFY_USER_ABOUT_DEPARTURE);
        GUID.instance.messageWindow.init("SHIP_NAME", "WHARF_DEP_MSG", "CLOSE");
        GUID.instance.messageWindow.visible = true;
    }

    /// <summary>
    /// Does nothing until a schedule exists.
    /// </summary>
    void FixedUpdate()
    {
        if (isLoaded) {
            UpdateCurrentTimerAndStates();
        }
    }

    public override bool revert {
        get; set;
    }
    
    public override void NextState(){}
    public override void stop(){}
    public override void AttachToParent(){}
    public override void ChangeViewState(AnimationSituation pSituation){}

    public override void placed()
    {
        afterPlaced();
    }

    /// <summary>
    /// Starts the first schedule only if none exists yet and the level now meets LEVEL_TO_OPEN;
    /// later level-ups leave it alone.
    /// </summary>
    public void OnLevelUp() { // проверяем, нужно ли запустить корабли при достижении определенного уровня
        if (!ISWharfAvailable) return;

        if (nextArrivalTime == long.MinValue) {
            nextArrivalTime = Clocks.time + SHIP_ARRIVAL_TIMER;
            nextEscapeTime = nextArrivalTime + SHIP_STAYING_TIMER;
            wharfState = WharfState.WAITING;
            isLoaded = true;
        }
    }

    /// <summary>
    /// While training, boost is free and sets the arrival to now; adding 10 then puts the arrival
    /// 10 s after the click. Below the unlock level, a closed-building notice with the required
    /// level is shown instead.
    /// </summary>
    public override void OnClick()
    {
        if (ISWharfAvailable) {
			if (Traning.Active){
				boost();
				nextArrivalTime+=10;
			}
            Traning.changeState(EnableAction.WHARF_CLICK);
            GUID.instance.wharfWindow.visible = true;
        }
        else {
            GUID.instance.closedBuilding(LEVEL_TO_OPEN);
        }
    }

    /// <summary>
    /// True from LEVEL_TO_OPEN upward; gates scheduling, saving and clicks.
    /// </summary>
    bool ISWharfAvailable {
        get {
            if (Player.instance.level >= LEVEL_TO_OPEN) { return true; }
            return false;
        }
    }
}
