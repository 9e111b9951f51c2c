/*
 * Handles a decoration entity with no gameplay actions. On launch it picks the state whose name
 * matches the GameObject's name and parents itself under PlayerEntities. Serialize caches its JSON
 * and rebuilds it only when changed is set. LoadParameters accepts two spellings for position and
 * for territory.
 */
using System;
using UnityEngine;

public class EntityDecor : EntityBase {
    public override void AfterWake() {
        WhoAmI = EntityTypes.DECOR;
    }

    public override void Show() {
        if(texturedObject != null && !texturedObject.activeSelf) {
            texturedObject.SetActive(true);
        }
    }

    public override void Hide() {
        if(texturedObject != null && texturedObject.activeSelf) {
            texturedObject.SetActive(false);
        }
    }

    void Start() {
        // Before the profile is loaded, launch is skipped here and left to other callers.
        if (Profile.loaded) {
            lounch();
        }
    }

    public override JSONObject Serialize() {
        // An entity whose name equals its shopItem's name produces no save data.
        if (shopItem != null && shopItem.name == name) {
            return null;
        }
        // Returns the cached object unchanged until changed is set.
        if (serialized != null && !changed) {
            return serialized;
        }
        
        serialized = new JSONObject(JSONObject.Type.OBJECT);
        serialized.AddField("X", transform.position.x);
        serialized.AddField("Z", transform.position.z);
        serialized.AddField("asset", gameObject.name);
        serialized.AddField("ID", ID);

        // A territory_id of 0 or below is left out of the JSON.
        if (territory_id > 0) {
            serialized.AddField("terrID", territory_id);
        }
        return serialized;
    }

    public override void LoadParameters(JSONObject data) {
        gameObject.name = data.GetField("asset").str;

        if (data.HasField("ID")) {
            ID = data.GetField("ID").str;
        }

        if (data.HasField("positionX")) {
            transform.position = new Vector3(data.GetField("positionX").n, transform.position.y, data.GetField("positionZ").n);
        }

        // If both key pairs are present, X/Z is applied last and wins. The Y coordinate is always
        // kept as it is.
        if (data.HasField("X")) {
            transform.position = new Vector3(data.GetField("X").n, transform.position.y, data.GetField("Z").n);
        }

        if (data.HasField("territoryNumber")) {
            territory_id = (int)data.GetField("territoryNumber").n;
        }

        // terrID overrides territoryNumber when both are present.
        if (data.HasField("terrID")) {
            territory_id = (int)data.GetField("terrID").n;
        }

        AttachToParent();
    }

    public override void lounch(bool forcibly = false) {
        // Makes lounch run only once per entity.
        if (lounched) { return; }
        lounched = true;
        foreach (EntityStateType state in states) {
            // If no state name matches, currentState stays as it was and no animation plays.
            if (state.name == gameObject.name) {
                currentState = state;
                playAnimation(state.situations[0].views[0]);
                break;
            }
        }

        AttachToParent();
    }

    public override PlaintState ActionState() { return PlaintState.NONE; }

    public override bool setJob(string pName) { return false; }
    public override bool IsReadyForDrop(DropType dropType = DropType.FIELD) { return false; }
    public override void harvest() { }
    public override void boost() { }
    public override int boostPrice() { return 0; }

    public override void ChangeState(string stateName) { }
    public override void NextState() { }
    public override bool revert { get; set; }

    public override void stop() { }
    public override void AttachToParent() { 
        // Keeps any existing parent and only attaches to PlayerEntities when there is none.
        if (myTrans.parent == null) {
            myTrans.parent = PlayerEntities.instance.gameObject.transform;
        }
    }

    public override void ChangeViewState(AnimationSituation pSituation) { }

    public override void placed() {  afterPlaced();}

    public override void OnClick() { }
}
