/*
 * Holds the placed entities as children of a singleton object and offers static helpers over them.
 * AddEntity loads an entity from JSON, or from an asset name, which it then hands to move control
 * for placement. Serialize writes every child EntityBase into a JSON array, and destroyNow removes
 * them all. getEnteties filters entities by name, state, territory and position. checkSeeds
 * reports required plantable items whose stock exactly equals the requirement and that no garden
 * bed is currently growing.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerEntities : MonoBehaviour {
    public bool renestPets = false;
    public static PlayerEntities instance;
    public string serializedEntities; // Huge String

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The entity collection is refreshed before the sender receives OnAddEntity; a sender without
    /// that handler does not cause an error.
    /// </summary>
    public static GameObject AddEntity(MonoBehaviour sender, JSONObject entityData)
    {
        GameObject go = Entities.LoadEntity(entityData);
        Entities.collectEnteties();
        if (sender)
           sender.SendMessage("OnAddEntity", go, SendMessageOptions.DontRequireReceiver);
        return go;
    }

    /// <summary>
    /// Builds minimal data with the asset name and an optional frozen flag. It makes the new entity
    /// the current target, disables normal control and switches to move mode so the entity can be
    /// positioned. A failed move enable only logs.
    /// </summary>
    public static GameObject AddEntity(MonoBehaviour sender, string name, bool frozen = false)
    {
        JSONObject dat = new JSONObject();
        dat.AddField("asset", name);
        if (frozen)
            dat.AddField("frozen", true);
        GameObject go = AddEntity(sender, dat);
        Control.instance.ChangeCurrentTarget(go);
        Control.Disable();
        go.GetComponent<EntityBase>().AttachToParent();
        if (!ControlMoveTarget.Enable(true))
            Debug.Log("cant move");
        return go;
    }

    public static string Serialize()
    {
        JSONObject items = new JSONObject(JSONObject.Type.ARRAY);
        EntityBase[] ents = getEnteties();
        // Entities whose Serialize returns null are left out of the array.
        foreach (EntityBase ent in ents)
        {
            JSONObject json = ent.Serialize();
            if (json != null)
                items.Add(json);
        }
        return items.print();
    }

    public static void destroyNow(){
        EntityBase[] ents = getEnteties();
        foreach (EntityBase ent in ents) {
            // Destroy waits for the frame's end: taken out now, the old farm is not found by the new one.
            ent.transform.parent = null;
            Destroy(ent.gameObject);
        }
    }

    // For finding enteties in Tearitory
    public static EntityBase[] getEnteties(string pName = "", string pState = "", int pTerrID = -1, float pX = 0, float pZ = 0, bool first = false)
    {
        // With no filter at all, returns every EntityBase under the instance, including inactive
        // ones. A filtered search returns null rather than an empty array when nothing matches.
        if (pName == string.Empty && pState == string.Empty && pTerrID < 0 && !first)
            return instance.gameObject.GetComponentsInChildren<EntityBase>(true);
        List<EntityBase> list = new List<EntityBase>();
        EntityBase[] ents = getEnteties();
        foreach (EntityBase ent in ents) {
            if ((pName == string.Empty || ent.name == pName)
                && (pState == string.Empty || ent.currentState != null && ent.currentState.name == pState))
            {
                // Position filters apply only when a territory id is given. Zero means any value
                // for x and z, so a coordinate of exactly 0 cannot be required, and other
                // coordinates must match as exact floats.
                if (pTerrID > -1)
                {
                    if (ent.territory_id == pTerrID)
                    {
                        if ((pX == 0 || ent.gameObject.transform.position.x == pX)
                            && (pZ == 0 || ent.gameObject.transform.position.z == pZ)) {
                            list.Add(ent);
                            if (first) break;
                        }
                    }
                }else{
                    list.Add(ent);
                    if (first) break;
                }
            }
        }
        if (list.Count < 1)
            return null;
        else{
            ents = new EntityBase[list.Count];
            for (int i = 0; i < list.Count; i++) ents[i] = list[i];
            return ents;
        }
    }

    public static List<string> checkSeeds(List<QuestItem> pReq)
    {
        // Converts quest requirements to ItemPrice entries and defers to the array overload.
        ItemPrice[] req = new ItemPrice[pReq.Count];
        int i = 0;
        foreach (QuestItem q in pReq)
            req[i++] = new ItemPrice(q.itemName, q.count);
        return checkSeeds(req);
    }

    public static List<string> checkSeeds(ItemPrice[] req)
    {
        // A confirmed LastSeed is consumed: the flag resets and this call reports nothing, so the
        // next call checks normally.
        if (LastSeed.confirmed) {
            LastSeed.confirmed = false;
            return null;
        }else{
            if (req.Length > 0)
            {   
                List<string> res = new List<string>();
                foreach (ItemPrice r in req) {
                    // An item counts only if its stock equals the required amount exactly and it
                    // is plantable. It is dropped if any garden bed under Player has a state named
                    // after it. For example, needing 3 wheat with 3 held and no wheat bed reports
                    // "wheat", while holding 4 does not.
                    if (PlayerItems.itemCount(r.typeName) == r.count && Items.GetItemType(r.typeName).plantable) {
                        bool watered = true;
                        EntityBase[] objs = Player.instance.GetComponentsInChildren<EntityBase>();
                        foreach (EntityBase eb in objs)
                            if (eb.WhoAmI == EntityTypes.GARDENBED && eb.currentState != null && eb.currentState.name == r.typeName) {                              
                                watered = false;
                                break;
                            }
                        if (watered) res.Add(r.typeName);
                    }
                }
                if (res.Count > 0) return res;
            }
        }
        return null;
    }
}
