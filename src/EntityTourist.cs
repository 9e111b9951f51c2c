/*
 * Drives a mob entity through a chain of named states, each of which may walk it along a path,
 * play animation situations, ask the player for items and pay out drops. Update polls about every
 * half second, shows the model once it is near the screen and lets RANDOM or SERIESLY states move
 * on through UpdateState. UpdateState either pays out drops or steps to the next state, and
 * OnStateUpdate then starts path movement and refreshes the animation through ChangeViewState and
 * the AnimationComplete callback. execQuest charges the player for a request and refills the
 * requests of every EMPTY state from the canAsk pool built by calcCanAsk. When a fruit instance is
 * destroyed it reports to the EntityTree that grew it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EntityTourist : EntityBase {
    /// <summary>
    /// While true, a SOW state reports GROW from ActionState instead of READY.
    /// </summary>
    [NonSerialized] public bool         timerOn;
    [NonSerialized] public RandomMove   mover;
    [NonSerialized] public Pather       path;

    /// <summary>
    /// View now playing; null tells ChangeViewState and OnAnimationComplete to start the
    /// situation's first view on their next call.
    /// </summary>
    private PercentView         currentView;
    /// <summary>
    /// Time gathered since the last half-second step in Update.
    /// </summary>
    private float               myDeltaTime;
    /// <summary>
    /// Elapsed time handed to ChangeViewState; it is nonzero only during Update's step, so calls
    /// from clicks or state changes add nothing to seriesTimer.
    /// </summary>
    private float               curDeltaTime;
    /// <summary>
    /// Time spent in the current situation, compared with its PlayTime to end FRAME or SITUATION
    /// playback and to rotate RANDOM or SERIESLY situations.
    /// </summary>
    private float               seriesTimer;
    private Bage                bage;
    private Vector3             screenPos;
    /// <summary>
    /// Pool of item names still open for requests; execQuest removes each pick and calcCanAsk
    /// rebuilds the pool when it is empty.
    /// </summary>
    private List<string>        canAsk;
    //------------------------------------------------------------------------
    public override void AfterWake() {
        // Caches sibling components; bage, mover and path may be null, and each later use checks
        // them first.
        bage    = GetComponent<Bage>();
        mover   = GetComponent<RandomMove>();
        path    = GetComponent<Pather>();
        WhoAmI  = EntityTypes.MOB;
    }
    //------------------------------------------------------------------------
    private void Start () {
        // Subscribing lets OnAnimationComplete chain views; without a player, completion events
        // never advance the view.
        if(player != null) {
            player.AnimationComplete += OnAnimationComplete;
        }else{
            Debug.LogError(name+" doesnt have player!");
        }
        // With the profile already loaded the entity starts at once; LoadParameters also launches
        // it and ignores its data.
        if(Profile.loaded) {
            lounch(false);
        }
    }
    //------------------------------------------------------------------------
    public override void lounch(bool forcibly = false) {
        // A second launch does nothing unless forcibly is set, so Start and LoadParameters can
        // both call it.
        if(lounched && !forcibly)
            return;
        lounched = true;
        switchIconsOff();
        if(path) {
            path.first = true;
        }
        // A missing or unnamed state falls back to defaultState and drops any stale situation.
        if(currentState == null || currentState.name == string.Empty) {
            currentState     = GetStateByName(defaultState);
            currentSituation = null;
        }
        // Starts from the DEFAULT situation; getSituation falls back to a weighted or sequential
        // pick when the state has none.
        if(currentState != null && currentSituation == null) {
            currentSituation = getSituation(currentState, string.Empty, AnimationSituation.DEFAULT);
        }
        // NONE keeps the chosen situation, so OnStateUpdate only starts movement, shows the model
        // and plays the first view.
        OnStateUpdate(AnimationSituation.NONE);
    }
    //------------------------------------------------------------------------
    public override void stop() {
        // Clearing the state makes the next lounch fall back to defaultState.
        lounched         = false;
        currentState     = null;
        currentSituation = null;
    }
    //------------------------------------------------------------------------
    public override void AttachToParent() {
        
    }
    //------------------------------------------------------------------------
    public override void LoadParameters(JSONObject data) {
        // The saved data is ignored and loading only starts the entity; Serialize returns null, so
        // nothing is stored either.
        lounch();
    }
    //------------------------------------------------------------------------
    public override JSONObject Serialize() {
        return null;
    }
    //------------------------------------------------------------------------
    void Update () {
        // Does nothing until launched; after that, work is batched into steps of at least half a
        // second.
        if(!lounched)
            return;
        //-------
        myDeltaTime += Time.deltaTime;
        if(myDeltaTime < 0.5f) // период обновления - каждые полсекунды
            return;
        // A hidden model is shown again once it is near the screen. Screen coordinates grow from
        // the bottom-left, so the test allows 50 pixels beyond the left, bottom and right edges
        // but none above the top.
        if(texturedObject != null && !texturedObject.activeSelf){
            screenPos = Camera.main.WorldToScreenPoint(myTrans.position);
            if (screenPos.x > -50f && screenPos.y > -50f && screenPos.x < Screen.width+50 && screenPos.y < Screen.height) {
                Show();
            }
        }
        // curDeltaTime carries the whole batch, for example 0.52 seconds, so ChangeViewState
        // advances seriesTimer by real elapsed time; it is zeroed again after the step.
        curDeltaTime = myDeltaTime;
        myDeltaTime = 0;
        //
        if(currentState!=null){
            if(currentState.AutoChangeType == changeViewType.RANDOM || currentState.AutoChangeType == changeViewType.SERIESLY) { // проверка на автоизменения
                UpdateState(false, false, AnimationSituation.NONE);
            }
        }
        //
        curDeltaTime = 0;
    }
    //------------------------------------------------------------------------
    public override bool revert {
        // Mirrors the animation player's flag; without a player it reads false.
        get {
            if(player != null) {
                return player.revert;
            }
            return false;
        }
        set {
            if(player != null) {
                player.revert = value;
            }
            // The bubble layout is recalibrated after every assignment, even when no player exists
            // to hold the flag.
            BubbleCalibrations();
        }
    }
    //------------------------------------------------------------------------
    public void switchIconsOff() {
        if(bage != null) {
            bage.switchIconsOff();
        }
    }
    //------------------------------------------------------------------------
    public void switchIconsOn(int div = 1) {
        if(bage != null) {
            bage.switchIconsOn(div);
        }
    }
    //------------------------------------------------------------------------
    public void BubbleCalibrations() {
        if(bage != null) {
            bage.BubbleCalibrations();
        }
    }
    //------------------------------------------------------------------------
    public void UpdateState(bool action, bool success, AnimationSituation pSituation) {
        // Set when a RANDOMMOVE situation is requested while the state itself is not RANDOM; the
        // icons are switched back on at the end in that case.
        bool forRandom = false;
        if(states.Length == 0)
            return;
        if(pSituation == AnimationSituation.RANDOMMOVE && currentState!=null && currentState.AutoChangeType != changeViewType.RANDOM) {
            forRandom = true;
        }
        // A state with drop items pays out only on an explicit action or when autoDrop is set;
        // Drop then advances the state itself.
        if(currentState != null && currentState.dropItems != null && currentState.dropItems.Length > 0) {
            if(action || currentState.autoDrop)
                Drop();
        }else
            if((currentState != null)
               &&
               (
                (currentState.AutoChangeType != changeViewType.MOVING &&
                  currentState.AutoChangeType != changeViewType.MOVINGBACK
                )
                ||
                  success
               )
            )
            {
                // Other states advance at once, except MOVING and MOVINGBACK, which advance only
                // on success. Because ChangeState calls back into UpdateState, plain states follow
                // their nextState chain until they reach a drop state, a moving state or one whose
                // nextState is empty or itself.
                NextState();
            }
        // Runs even when the state did not change, so movement and the view follow pSituation.
        OnStateUpdate(pSituation);
        if(forRandom)
            switchIconsOn(3);
    }
    //------------------------------------------------------------------------
    public void OnStateUpdate(AnimationSituation pSituation) {
        if(currentState == null)
            return;
        // Entering a MOVING state stops random wandering and starts the path forward; MOVINGBACK
        // does the same with the path reversed.
        if(currentState.AutoChangeType == changeViewType.MOVING && path != null) {
            if(mover)
                mover.stopMove(false);
            path.doMove();
        }
        if(currentState.AutoChangeType == changeViewType.MOVINGBACK && path != null) {
            if(mover)
                mover.stopMove(false);
            path.doMove(true);
        }
        //
        Show();
        ChangeViewState(pSituation);
    }
    //------------------------------------------------------------------------
    private ItemPrice[] getPrice(string pName) {
        // All-or-nothing charge: if any required item is short, the whole requiredItems array is
        // returned and nothing is removed; otherwise every item is removed and null is returned. A
        // state with no required items costs nothing.
        EntityStateType eStateDataMob = GetStateByName(pName);
        if(eStateDataMob.requiredItems.Length > 0) {
            foreach(ItemPrice ip in eStateDataMob.requiredItems) {
                if(PlayerItems.itemCount(ip.typeName) < ip.count) {
                    return eStateDataMob.requiredItems;
                }
            }
            foreach(ItemPrice ip in eStateDataMob.requiredItems) {
                PlayerItems.RemoveItem(ip.typeName, ip.count, gameObject, "seed");
            }
        }
        return null;
    }
    //------------------------------------------------------------------------
    public override bool setJob(string pName) {
        bool success     = false;
        // Only an EMPTY state accepts a job.
        if(currentState!=null && currentState.plaintState == PlaintState.EMPTY) {
            success = sow(pName);
        }
        return success;
    }
    //------------------------------------------------------------------------
    public bool sow(string plaintName) {
        // A non-null price means a shortage: the notEnought dialog receives the required items and
        // the state stays as it is.
        ItemPrice[] praice = getPrice(plaintName);
        if(praice != null) {
            GUID.instance.notEnought(praice , this, plaintName);
            return false;
        }else{
            ChangeState(plaintName);
        }
        return true;
    }
    //------------------------------------------------------------------------
    public override int boostPrice() {
        return 0;
    }
    //------------------------------------------------------------------------
    public override void boost() {
        
    }
    //------------------------------------------------------------------------
    public bool execQuest(bool firstStart) {
        // With firstStart false the player is fulfilling the current request: the state must be
        // EMPTY, and its items are checked and then taken.
        if(!firstStart) {
            if(currentState == null || currentState.plaintState != PlaintState.EMPTY)
                return false;
            // A non-null list from PlayerEntities.checkSeeds stops the quest before any item is
            // taken and goes to GUID.instance.lastSeed.
            List<string> remItems = PlayerEntities.checkSeeds(currentState.requiredItems) ;
            if(remItems != null) {
                GUID.instance.lastSeed(remItems , this, "QUEST");
                return false;
            }
            // Every count is checked before any removal, so a shortage leaves the inventory
            // untouched.
            foreach(ItemPrice ip in currentState.requiredItems) {
                if(PlayerItems.itemCount(ip.typeName) < ip.count) {
                    GUID.instance.notEnought(currentState.requiredItems , this, "QUEST");
                    return false;
                }
            }
            foreach(ItemPrice ip in currentState.requiredItems) {
                PlayerItems.RemoveItem(ip.typeName, ip.count, gameObject, "sendMob");
            }
            // Random wandering and path movement are halted before the state advances.
            if(mover)
                mover.stopMove(false);
            if(path)
                path.stopMove(false);
            // With action set, a state that carries drops pays out through Drop and moves to its
            // next state.
            UpdateState(true, true, AnimationSituation.NONE);
            Mobs.needReSerialize = true;
            EntityWharf.instance.MakeTask(this);
        }
        // The request pool is built on first use or after it has run dry.
        if(canAsk == null ||  canAsk.Count < 1)
            calcCanAsk();
        // Every EMPTY state gets a fresh single-item request. Each pick is removed from the pool,
        // so one pass asks for the same item twice only once the pool has emptied and is rebuilt.
        if(canAsk.Count > 0) {
            foreach(EntityStateType eStateDataMob in states) {
                if(eStateDataMob.plaintState == PlaintState.EMPTY) {
                    if(canAsk.Count < 1)
                        calcCanAsk();
                    // Picks an index in 0..Count-1, since Random.Range with ints excludes the
                    // upper bound.
                    int rand = UnityEngine.Random.Range(0 , canAsk.Count);
                    eStateDataMob.requiredItems    = new ItemPrice[1];
                    // The requested amount is 4, 5 or 6, as the integer upper bound is excluded.
                    eStateDataMob.requiredItems[0] = new ItemPrice(canAsk[rand] , UnityEngine.Random.Range(4 , 7)); // покупаемые предметы
                    canAsk.Remove(canAsk[rand]);
                    //-------------------
                    eStateDataMob.dropItems    = new EntityDropItem[2];
                    eStateDataMob.dropItems[0] = new EntityDropItem("coin");
                    eStateDataMob.dropItems[0].chance   = 100;
                    // Coin payout is 80 to 89 percent of the item's table price times the count,
                    // plus one, in integer math. With price 10, count 5 and a roll of 85:
                    // 85*5*10/100+1 = 43; min and max are equal, so exactly that amount drops.
                    eStateDataMob.dropItems[0].minCount = UnityEngine.Random.Range(80 , 90) * eStateDataMob.requiredItems[0].count * QuestTable.ItemPrice(eStateDataMob.requiredItems[0].typeName) / 100 + 1; // количество валюты
                    eStateDataMob.dropItems[0].maxCount = eStateDataMob.dropItems[0].minCount;
                    //-------------------
                    eStateDataMob.dropItems[1] = new EntityDropItem("experience");
                    // Experience drops on 70 of 100 rolls and gives 1 or 2 points, since Drop
                    // rolls minCount..maxCount inclusive.
                    eStateDataMob.dropItems[1].chance   = 70;
                    eStateDataMob.dropItems[1].minCount = 1;
                    eStateDataMob.dropItems[1].maxCount = 2; // бонусная экспа за выполнение
                }
            }
        }else{
            // With no item left to ask for, the entity deactivates itself.
            gameObject.SetActive(false);
        }
        return true;
    }
    //------------------------------------------------------------------------
    private void wayDone() {
        // Ends a walk: returning from MOVINGBACK resets to the start state and deactivates the
        // entity; any other walk refreshes the requests, waits in the wait state and shows the
        // icons.
        if(currentState.AutoChangeType == changeViewType.MOVINGBACK) {
            ChangeState("start");
            gameObject.SetActive(false);
        }else{
            execQuest(true);
            ChangeState("wait");
            switchIconsOn(3);
        }
    }
    //------------------------------------------------------------------------
    private void OnCome() {
        
    }
    
    //------------------------------------------------------------------------
    public override void ChangeState(string stateName) {
        if(states.Length == 0)
            return;
        // Re-entering the current state is ignored.
        if(currentState!=null && currentState.name == stateName)
            return;
        currentState      = GetStateByName(stateName);
        //
        currentView       = null;
        currentSituation  = null;
        UpdateState(false, false, AnimationSituation.NONE);
        // Quests are rechecked only after the profile is loaded and when training allows
        // QUEST_CHECK.
        if(Profile.loaded && GUID.instance != null && Traning.isEnabled(EnableAction.QUEST_CHECK)) {
            GUID.instance.facedQList.checkAll();
        }
    }
    //------------------------------------------------------------------------
    public override PlaintState ActionState() {
        // NONE, EMPTY and READY pass through; SOW reads GROW while timerOn and READY otherwise;
        // every other value reports GROW.
        if(currentState == null || currentState.plaintState == PlaintState.NONE) {
            return PlaintState.NONE;
        }else
        if(currentState.plaintState == PlaintState.EMPTY) {
            return PlaintState.EMPTY;
        }else
        if(currentState.plaintState == PlaintState.READY) {
            return PlaintState.READY;
        }else
        if(currentState.plaintState == PlaintState.SOW) {
            if(timerOn) {
                return PlaintState.GROW;
            }else{
                return PlaintState.READY;
            }
        } 
        return PlaintState.GROW;
    }
    //------------------------------------------------------------------------
    public override void NextState() {
        if(currentState == null)
            return;
        // The requests of EMPTY states are refreshed on every step, before moving on.
        execQuest(true); 
        // An empty or self-referencing nextState leaves the state as it is.
        if(currentState.nextState != string.Empty) {
            if(currentState.nextState == currentState.name) {
                return;
            }
            ChangeState(currentState.nextState);
        }
    }
    //------------------------------------------------------------------------
    public static SituationView getSituation(EntityStateType state, string pName, AnimationSituation pSit = AnimationSituation.NONE, SituationView cs = null) {
        // Lookup order: the first situation that matches a non-empty pName or a non-NONE pSit wins
        // at once; otherwise the last DEFAULT seen is kept. Only when no DEFAULT exists does the
        // state's AutoChangeType choose one.
        SituationView def = null;
        if(state == null) {
            return null;
        }
        foreach(SituationView sw in state.situations) {
            if( (sw.name == pName && pName != string.Empty) || 
               (sw.situation == pSit && pSit!=AnimationSituation.NONE))
            {
                return sw;
            }
            if(sw.situation == AnimationSituation.DEFAULT) {
                def = sw;
            }
        }
        if(def == null) {
            if(state.AutoChangeType == changeViewType.RANDOM) {
                // This is a weighted pick. rand is 0..99 and is compared with running
                // AutoUseChance sums. With chances 30 and 70, rand below 30 picks the first and
                // the rest pick the second.
                int rand  = UnityEngine.Random.Range(0, 100);
                int summ  = 0;
                SituationView resultDef = null;
                for(int i = 0; i< state.situations.Length; i++) {
                    SituationView sw = state.situations[i];
                    // Situations with zero chance are skipped; resultDef remembers the first
                    // weighted one, which is returned when the chances add up to no more than the
                    // roll, for example chances 20 and 30 with a roll of 75.
                    if(sw.AutoUseChance > 0) {
                        if(resultDef == null) {
                            resultDef = sw;
                        }
                        summ += sw.AutoUseChance;
                        if(summ > rand) {
                            return sw;
                        }
                    }
                }
                if(resultDef != null) {
                    return resultDef;
                }
                if(def != null) {
                    return def;
                }else
                if(state.situations.Length > 0) {
                        // Without weights or a default, the first situation is used.
                        return state.situations[0];
                }
            }else
            if(state.AutoChangeType == changeViewType.SERIESLY) {
                // Returns the situation after cs; a null cs, the last one or an unknown one wraps
                // to index 0. With three situations, the first comes after the third.
                if(cs != null) {
                    for(int i = 0; i< state.situations.Length - 1; i++) {
                        if(state.situations[i] == cs) {
                            return state.situations[i+1];
                        }
                    }
                }
                return state.situations[0];
            }
        }
        // Null when nothing matched and the type is neither RANDOM nor SERIESLY.
        return def;
    }
    //------------------------------------------------------------------------
    public override bool IsReadyForDrop(DropType dropType = DropType.FIELD) {
        return false;
    }
    //------------------------------------------------------------------------
    public override void harvest() {
        // HARVEST counts as action and success: a state with drops pays out, and any other state
        // advances.
        UpdateState(true, true, AnimationSituation.HARVEST);
        Traning.changeState(EnableAction.ENTITY_HARVEST);
    }
    //------------------------------------------------------------------------
    private void Drop() {
        // Each drop rolls on its own: Range(0,100) gives 0..99, so chance 100 always drops and
        // chance 70 drops on 70 of 100 rolls; the count spans minCount..maxCount inclusive.
        foreach(EntityDropItem edi in currentState.dropItems) {
            if(UnityEngine.Random.Range(0,100) < edi.chance) {
                int itemsCount = UnityEngine.Random.Range(edi.minCount, edi.maxCount + 1);
                dropItem(edi.itemType, itemsCount, "Harvest");
            }
        }
        //
        NextState();
        // The state advances after the payout, and then training is told of the drop.
        Traning.changeState(EnableAction.ENTITY_DROP, base.gameObject);
    }
    //------------------------------------------------------------------------
    private void harvestMe() {
        // The tree that grew this fruit is told so it can free the slot and grow a replacement.
        if(myBuildingObject!=null) {
            EntityTree tree = myBuildingObject.gameObject.GetComponent<EntityTree>();
            if(tree != null) {
                tree.harvestFruit(this.gameObject);
            }else{
                Debug.LogError("EntityTree not found!");
            }
        }
    }
    //------------------------------------------------------------------------
    private void destroyMe() { // post SendMessage only
        // A fruit reports to its tree before the entity is removed.
        if(WhoAmI == EntityTypes.FRUIT) { // if fruit
            harvestMe();              
        }
        
        Entities.DestroyEntity(gameObject);
        // The Destroy message goes to any receiver on the object; none is required.
        gameObject.SendMessage("Destroy", SendMessageOptions.DontRequireReceiver);
    }
    //------------------------------------------------------------------------
    public void OnSuccess(ItemPrice[] requiredItems) {
        // Takes the items without checking counts, then harvests through UpdateState.
        foreach(ItemPrice ip in requiredItems) {
            PlayerItems.RemoveItem(ip.typeName, ip.count, gameObject, "seed");
        }
        UpdateState(true, true, AnimationSituation.HARVEST);
    }
    //------------------------------------------------------------------------
    override public void Show() {
        // Icons come back only when the model is actually switched from hidden to shown.
        if(texturedObject && !texturedObject.activeSelf) {
            texturedObject.SetActive(true);
            switchIconsOn(3);
        }
    }
    //------------------------------------------------------------------------
    override public void Hide() {
        if(texturedObject && texturedObject.activeSelf) {
            texturedObject.SetActive(false);
        }
    }
    //------------------------------------------------------------------------
    private void OnAnimationComplete() {
        // A situation cleared by its PlayTime or by stop is picked again by the next view update.
        if(currentSituation == null)
            return;
        // Movement situations replay their first view on each completion; the branches below
        // switch situations only when the state type and seriesTimer call for it.
        if( currentSituation.situation == AnimationSituation.MOVEBACK ||
            currentSituation.situation == AnimationSituation.MOVEFORW ||
            currentSituation.situation == AnimationSituation.MOVELEFT ||
            currentSituation.situation == AnimationSituation.MOVERIGHT 
        ) {
            
        }else
        if(currentState.AutoChangeType == changeViewType.TODEFAULT && currentSituation.situation != AnimationSituation.DEFAULT)
        {
            // TODEFAULT returns to the DEFAULT situation after any other one finishes.
            currentSituation = getSituation(currentState, string.Empty, AnimationSituation.DEFAULT);
        }else
        if( currentState.AutoChangeType == changeViewType.RANDOM &&
            seriesTimer > currentSituation.PlayTime)
        {
            // RANDOM and SERIESLY rotate only once seriesTimer has passed PlayTime, and then
            // restart the timer.
            seriesTimer = 0;
            currentSituation = getSituation(currentState, string.Empty);
        }else
        if( currentState.AutoChangeType == changeViewType.SERIESLY &&
            seriesTimer > currentSituation.PlayTime)
        {
            seriesTimer = 0;
            currentSituation = getSituation(currentState, string.Empty, AnimationSituation.NONE, currentSituation);
        }else
        if(currentView != null) {
            return;
        }
        //
        currentView = currentSituation.views[0];
        // An empty view name hides the model; otherwise the model is shown when playAnimation
        // succeeds and hidden when it fails.
        if(currentView.name != string.Empty) {
            if(playAnimation(currentView)) {
                Show();
            }else{
                Hide();
            }
        }else{
            Hide();
        }
    }
    //------------------------------------------------------------------------
    public override void ChangeViewState(AnimationSituation pSituation) {
        // A new situation is chosen when none is set or a different, specific one is requested;
        // NONE keeps the current one.
        if(currentSituation == null || (currentSituation.situation != pSituation && pSituation != AnimationSituation.NONE)) {
            currentSituation = getSituation(currentState, string.Empty, pSituation);
            currentView      = null;
        }
        if(currentSituation != null) {
            // RANDOMMOVE asks the mover for a random walk; when that is refused or no mover
            // exists, another situation is picked instead.
            if(currentSituation.situation == AnimationSituation.RANDOMMOVE) {
                if(mover != null) {
                    if(!mover.doRandMove()) {
                        currentSituation = getSituation(currentState, string.Empty);
                    }
                }else{
                    currentSituation = getSituation(currentState, string.Empty);
                }
            }else
            if(currentSituation.animation == AnimationType.FRAME || currentSituation.animation == AnimationType.SITUATION) {
                // seriesTimer grows only by curDeltaTime, so only Update's steps count. With
                // PlayTime 2 and steps of about 0.5 s, the fifth step reaches 2.5 and clears the
                // situation for a fresh pick; PlayTime 0 never expires.
                seriesTimer += curDeltaTime;
                if(currentSituation.PlayTime >0 && seriesTimer > currentSituation.PlayTime) {
                    currentView = null;
                    currentSituation = null;
                    seriesTimer = 0;
                }else
                if(currentView == null) {
                    // The first view starts once per situation, with its sound when both the view
                    // and SoundControl allow it.
                    currentView = currentSituation.views[0];
                    if(currentView.name != string.Empty) {
                        if(currentView.playSound && SoundControl.instance.enableSounds) {
                            audio.Play();
                        }
                        if(playAnimation(currentView)) {
                            Show();
                        }else{
                            Hide();
                        }
                    }else{
                        Hide();
                    }
                }
            }
        }
    }
    //------------------------------------------------------------------------
    public string currentProduct() {
        // Returns the first drop that is neither coin nor ruby, or an empty string when there is
        // none.
        if(currentState == null || currentState.dropItems == null)
            return string.Empty;
        foreach(EntityDropItem edi in currentState.dropItems) {
            if(edi.itemType != "coin" && edi.itemType != "ruby")
                return edi.itemType;
        }
        return string.Empty;
    }
    //------------------------------------------------------------------------
    public override void placed() {
        afterPlaced();
    }
    //------------------------------------------------------------------------
    public void calcCanAsk() {
        // The list is reused and cleared rather than replaced.
        if(canAsk == null) {
            canAsk = new List<string>();
        }else{
            canAsk.Clear();
        }
        List<string> makeable      = Entities.canMake(999);
        List<ItemQuestType> questItems = QuestTable.AvailItem(name);
        // Keeps the quest items listed for this entity's name that also appear in
        // Entities.canMake(999), in quest-table order; an empty result makes execQuest deactivate
        // the entity.
        foreach(ItemQuestType item in questItems) {
            if(makeable.Contains(item.name)) {
                canAsk.Add(item.name);
            }
        }
    }
    //------------------------------------------------------------------------
    public override void OnClick() {
        // Clicks matter only for states that define a CLICK situation.
        if( ContainsSituation(AnimationSituation.CLICK) )
                   UpdateState(false, false, AnimationSituation.CLICK);
    }
}
