/*
 * Grows fruit entities on slots marked by child positioner components, charges and pays out
 * harvests, and saves its own state and position. lounch picks the default state and either
 * rebuilds the dead form when that state is dead or starts a coroutine that adds fruit one at a
 * time. Each fruit is spawned from itemName, set to its fruit state, linked back through
 * myBuildingObject and parked in a free slot. EntityTourist.harvestMe calls harvestFruit when a
 * fruit goes, which counts the drop, frees its slot and tries to grow a replacement. Once no fruit
 * can be added and none remain, makeMeDead strips the leaves and slots and switches to the dead
 * state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EntityTree : EntityBase {
    /// <summary>
    /// Prefab name passed to Entities.GetEntityPrefab for every fruit.
    /// </summary>
    public string itemName;
    //------------------------
    
    private positioner[] places;
    /// <summary>
    /// Fruit now on the tree; its count caps growth in addFruit.
    /// </summary>
    List<GameObject> items = new List<GameObject>();
    /// <summary>
    /// Leaf object destroyed when the tree dies.
    /// </summary>
    public GameObject leafs;
    //------------------------
    override public void Show() {
        if(texturedObject != null && !texturedObject.activeSelf) {
            texturedObject.SetActive(true);
        }
    }
    //------------------------
    override public void Hide() {
        if(texturedObject != null && texturedObject.activeSelf) {
            texturedObject.SetActive(false);
        }
    }
    //------------------------
    public override void AfterWake() {
        // Slots are collected from inactive children too, so hidden slots can still take fruit.
        WhoAmI = EntityTypes.PADDOCK;
        places = GetComponentsInChildren<positioner>(true);
    }
    //-------------------------------------------------------------------------------
    IEnumerator destroyer() {
        // Waits out the first situation's PlayTime, shows a destroy effect for 0.75 seconds, then
        // removes the tree and the effect.
        yield return new WaitForSeconds(currentState.situations[0].PlayTime); // ждем пока доиграет анимация
        GameObject destroyEffect = Effects.Spawn("destroy",transform.position, 0);
        yield return new WaitForSeconds(0.75f);
        Entities.DestroyEntity(gameObject);                      // убиваем эту хрень
        Destroy(destroyEffect);                                      // убиваем эффект
    }
    //-------------------------------------------------------------------------------
    public void onClick() {
        // Selects the first fruit and opens its menu; a bare tree ignores the click.
        if(items.Count > 0) {
            Control.instance.ChangeCurrentTarget(items[0]);
            Control.instance.doShowMenu();
        }
    }
    //------------------------------------------------------------------------
    public override void harvest() {
        // The price comes from the next state's requiredItems and the drops from the current
        // state; with too few items nothing is taken and the notEnought dialog opens. Without a
        // next state there is no harvest.
        EntityStateType nextState  = GetStateByName(currentState.nextState);
        if(nextState != null) {
            if(PlayerItems.Enought(nextState.requiredItems)) {
                foreach(ItemPrice ip in nextState.requiredItems) {
                    PlayerItems.RemoveItem(ip.typeName, ip.count, gameObject, "harvest");
                }
                                
                // Each drop is rolled as in EntityTourist.Drop: chance against 0..99 and a count
                // in minCount..maxCount inclusive.
                foreach(EntityDropItem edi in currentState.dropItems) {
                    if(UnityEngine.Random.Range(0,100) < edi.chance) {
                        int itemsCount = UnityEngine.Random.Range(edi.minCount, edi.maxCount + 1);
                        dropItem(edi.itemType, itemsCount, "Harvest");
                    }
                }
                Traning.changeState(EnableAction.ENTITY_HARVEST);
                NextState();
            }else{
                GUID.instance.notEnought(nextState.requiredItems, this, nextState.name);        
            }
        }
    }
    //------------------------------------------------------------------------
    public override void AttachToParent() {
        // Only an unparented tree is moved under PlayerEntities.
        if(myTrans.parent == null) {
            myTrans.parent = PlayerEntities.instance.gameObject.transform;
        }
    }
    //------------------------------------------------------------------------
    public override void ChangeViewState(AnimationSituation pSituation) { }
    /// <summary>
    /// Plain storage: unlike EntityTourist, setting the flag does nothing else here.
    /// </summary>
    public override bool revert {
        get;
        set;
    }
    //------------------------------------------------------------------------
    
    //------------------------------------------------------------------------
    public override void placed() {
        // Placing a tree starts it before the shared afterPlaced step.
        lounch(false);
        afterPlaced();
    }
    //------------------------------------------------------------------------
    public override void stop() {
        lounched         = false;
        currentState     = null;
        currentSituation = null;
    }
    //------------------------------------------------------------------------
    public override void lounch(bool forcibly = false) {
        // Keeps a loaded state and uses the default only when there is none; the dead state
        // rebuilds the dead form instead of growing fruit.
        if(!(currentState!= null))
            currentState = GetStateByName(defaultState);
        if(currentState.name == "dead") {
            makeMeDead();
        }else{
            StartCoroutine(Adder());
        }
    }
    //------------------------------------------------------------------------
    private IEnumerator Adder() {
        // addFruit runs every 0.1 seconds until it refuses, filling the tree gradually.
        while(addFruit())
            yield return new WaitForSeconds(0.1f); // чтоб не лагало, а плавно добавлялось
    }
    //------------------------------------------------------------------------
    public bool sow(string plaintName) {
        ChangeState(plaintName);
        return true;
    }
    //------------------------------------------------------------------------
    public override bool IsReadyForDrop(DropType dropType = DropType.FIELD) {
        // Only FIELD drops are accepted, and only in a READY state.
        if(dropType == DropType.FIELD)
            return currentState.plaintState == PlaintState.READY;
        else
            return false;
    }
    //------------------------------------------------------------------------
    public override PlaintState ActionState() {
        if(currentState.plaintState == PlaintState.READY) {
            return PlaintState.READY;
        }
        return PlaintState.NONE;
    }
    //------------------------------------------------------------------------
    public override bool setJob(string pName) {
        bool success     = false;
        // Only an EMPTY state takes a job, as in EntityTourist.
        if(currentState != null && currentState.plaintState == PlaintState.EMPTY) {
            success = sow(pName);
        }
        
        return success;
    }
    //------------------------------------------------------------------------
    private void removeFromPlaces(GameObject obj) {
        // Frees every slot that holds obj, so a double booking is cleared as well.
        positioner dPlace = null;
        if(places != null) {
            for(int i=0;i< places.Length;i++) {
                dPlace = places[i];
                if(dPlace.busy && dPlace.myObject == obj) {
                    dPlace.busy = false;
                    dPlace.myObject = null;
                }
            }
        }
    }
    //------------------------------------------------------------------------
    private bool haveFreePlace() {
        // A dead tree has no slots and so never has a free place; null entries count as taken.
        if(places == null) return false;
        if(places.Length < 1) return false;
        foreach(positioner dPlace in places) {
            if(dPlace != null && !dPlace.busy) {
                return true;
            }
        }
        return false;
    }
    //------------------------------------------------------------------------
    private void findPlaceForMe(GameObject obj) {
        // The object's old slot is freed first, so moving it never leaves it holding two.
        EntityBase eScriptLinked = obj.GetComponent<EntityBase>();
        removeFromPlaces(obj);
        positioner dPlace = null;
        if(places != null) {
            // Walks each slot once in a ring from a random start: slot begins at -1, is set to
            // start on the first pass, then steps modulo the length until it returns to start.
            // With four slots and start 1 the order is 1, 2, 3, 0. When every slot is busy, the
            // object keeps its position and its model is not switched on.
            for(int start = UnityEngine.Random.Range(0 , places.Length-1), slot=-1 ; start!=slot ;slot=(slot+1)%places.Length) {
                if(slot == -1) {
                    slot = start;
                }
                dPlace = places[slot];
                if(!dPlace.busy) {
                    dPlace.busy                                  = true;
                    dPlace.myObject                              = obj;
                    obj.transform.localPosition                  = dPlace.gameObject.transform.localPosition;
                    eScriptLinked.texturedObject.SetActive(true);
                    // Slots in the second half face the other way: with four slots, slots 2 and 3
                    // set revert.
                    eScriptLinked.revert                         = (slot*2) >= places.Length;
                    break;
                }
            }
        }
    }
    //------------------------------------------------------------------------
    public override int boostPrice() {
        return 0;
    }
    //------------------------------------------------------------------------
    public override void boost() {
        
    }
    //------------------------------------------------------------------------
    public override void NextState() {
        if(currentState == null)
            return;
        // An empty or self-referencing nextState keeps the current state.
        if(currentState.nextState != string.Empty) {
            if(currentState.nextState == currentState.name) {
                return;
            }
            ChangeState(currentState.nextState);
        }
    }
    //------------------------------------------------------------------------
    public override void ChangeState(string stateName) {
        if(states.Length == 0)
            return;
        // Unlike EntityTourist there is no same-name guard: re-entering a state still resets
        // currentTimer and percent and replays its first view.
        currentState      = GetStateByName(stateName);
        currentTimer      = 0;
        percent           = 0;
        currentSituation  = null;
        
        if(Profile.loaded && GUID.instance != null && Traning.isEnabled(EnableAction.QUEST_CHECK)) {
            GUID.instance.facedQList.checkAll();
        }
        
        // A HARVEST state removes the tree once its animation and effect have played.
        if(currentState != null && currentState.plaintState == PlaintState.HARVEST) {
            StartCoroutine(destroyer());
        }
        // The first view of the first situation is played directly, guarded against missing
        // situations or views.
        if(currentState != null && currentState.situations != null && currentState.situations.Length > 0 &&
           currentState.situations[0].views != null && currentState.situations[0].views.Length > 0) {
            player.playAnimation(currentState.situations[0].views[0]);
        }
    }
    //------------------------------------------------------------------------
    private void firstInit(GameObject obj) {
        // Links the fruit to this tree so its harvest reports back here, pins it, launches it and
        // parents it to the tree before giving it a slot; its Rigidbody is removed so physics
        // cannot move it off the slot.
        Rigidbody anRB          = obj.GetComponent<Rigidbody>();
        EntityBase eScriptLinked = obj.GetComponent<EntityBase>();
        if(eScriptLinked) {
            eScriptLinked.myBuildingObject = gameObject;
            eScriptLinked.movable          = false;
            eScriptLinked.lounch();
            obj.transform.parent = gameObject.transform;
        }
        findPlaceForMe(obj);
        if(anRB) {
            Destroy(anRB);
        }
    }
    //------------------------------------------------------------------------
    private void makeMeDead() {
        // Destroy on places[i] removes only the positioner components; with places null,
        // haveFreePlace fails and addFruit stops adding fruit.
        if(leafs != null)
            Destroy(leafs);
        if(places != null) {
            for(int i=0;i< places.Length;i++) {
                Destroy(places[i]);
            }
            places = null;
        }
        
        gameObject.layer = LayerMask.NameToLayer("catch");
        WhoAmI           = EntityTypes.DEADPLANT;
        ChangeState("dead");
    }
    //------------------------------------------------------------------------
    public void harvestFruit(GameObject fruit) {
        // Removes the fruit, frees its slot and counts one more drop in the state before trying to
        // refill.
        items.Remove(fruit);
        removeFromPlaces(fruit);
        currentState.droppedCount++;
        if(!addFruit()) { // если больше добавить нельзя
            if(items.Count < 1) // если фруктов не осталось 
                makeMeDead();
        }
    }
    //------------------------------------------------------------------------
    private bool addFruit() {
        // Growth stops when the state's remaining drops are already on the tree, the stack limit
        // is reached or no slot is free. With countCanDrop 6 and droppedCount 2, at most 4 fruit
        // hang at once.
        if(currentState.countCanDrop - currentState.droppedCount <= items.Count || items.Count >= StackSlotMax || !haveFreePlace())
            return false;
        GameObject item = (GameObject)Instantiate(Entities.GetEntityPrefab(itemName));
        items.Add(item);
        // Strips the clone suffix so the instance carries the prefab name.
        item.name       = item.name.Replace("(Clone)",string.Empty);
        item.GetComponent<EntityBase>().ChangeState("fruit");
        firstInit(item);
        Entities.collectEnteties();
        return true;
    }
    //------------------------------------------------------------------------
    public void added(GameObject obj) {
        // An object already listed is not added twice, but it is still placed again.
        if(!items.Contains(obj))
            items.Add(obj);
        firstInit(obj);
    }
    //------------------------------------------------------------------------
    public override JSONObject Serialize() {
        string stateName = string.Empty;
        if(currentState != null) {
            stateName = currentState.name;
        }
        // Returns null when shopItem has this entity's name, and the cached serialized object when
        // one is set; otherwise it builds X, Z, asset, ID, an optional terrID and the state with
        // its values.
        if(shopItem != null && shopItem.name == name)
            return null;
        if(serialized != null) {
            return serialized;
        }
        JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
        data.AddField("X"   , transform.position.x);
        data.AddField("Z"   , transform.position.z);
        data.AddField("asset",gameObject.name);
        data.AddField("ID",ID);
        if(territory_id > 0) {
            data.AddField("terrID" , territory_id);
        }
        if(stateName != string.Empty) {
            data.AddField("state"   , stateName);
            data.AddField("stateVals" , currentState.serialize());
        }
        return data;
    }
    //------------------------------------------------------------------------
    public override void LoadParameters(JSONObject data) {
        // Reads the state name before stop() clears the current state; the tree is not launched
        // here.
        string loadedState = string.Empty;
        if(data.HasField("state")) {
            loadedState = data.GetField("state").str;
        }
        stop();
        if(data.HasField("ID")) {
            ID = data.GetField("ID").str;
        }
        AttachToParent();
        // Both position key pairs and both territory keys are read; when both are present, X/Z and
        // terrID win because they are applied later.
        if(data.HasField("positionX")) {
            transform.position = new Vector3(data.GetField("positionX").n, transform.position.y, data.GetField("positionZ").n);
        }
        if(data.HasField("X")) {
            transform.position = new Vector3(data.GetField("X").n, transform.position.y, data.GetField("Z").n);
        }
        if(data.HasField("territoryNumber")) {
            territory_id = (int)data.GetField("territoryNumber").n;
        }
        if(data.HasField("terrID")) {
            territory_id = (int)data.GetField("terrID").n;
        }
        if(loadedState != string.Empty) {
            currentState      = GetStateByName(loadedState);
            currentSituation  = null;
            // Saved state values are restored only when the named state exists.
            if(data.HasField("stateVals") && currentState != null) {
                currentState.unserialize(data.GetField("stateVals"));
            }
        }
    }
    //------------------------------------------------------------------------
    public override void OnClick() {
        // Same as onClick: targets the first fruit and shows its menu.
        if(items.Count > 0) {
            Control.instance.ChangeCurrentTarget(items[0]);
            Control.instance.doShowMenu();
        }
    }
}
