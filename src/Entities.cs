/*
 * Keeps a registry of entity prefabs on a single scene instance and offers static helpers that
 * find prefabs by name, create entities from JSON records and gather production item names up to a
 * player level. Loading goes through LoadEntities (or the updateEntities coroutine for the default
 * level), which creates each record through LoadEntity. postLoader then finishes the scene setup.
 * allEnteties is a snapshot of the scene's EntityBase objects that must be refreshed with
 * collectEnteties after entities are added or removed. Every static helper dereferences instance,
 * so Awake must have run first. EntityStateType and EntityDropItem hold per-state data and convert
 * it to and from JSON.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Entities : MonoBehaviour {
	public GameObject[] prefabs;
	static Dictionary<string, int> prefNames = null;
	public static Entities instance = null;
	/// <summary>
	/// Snapshot taken by collectEnteties; it stays as it was until that method runs again.
	/// </summary>
	public static EntityBase[] allEnteties;

	/// <summary>
	/// userItems and lastLevel together cache canMake's result; callers receive this same list
	/// object, so changing it changes the cache.
	/// </summary>
	static List<string> userItems = new List<string>();
	static int lastLevel = 0;

	void Awake() {
		instance = this;
	}

	public static void collectEnteties() {
		allEnteties = FindObjectsOfType<EntityBase>();
	}

	/// <summary>
	/// 999 is a sentinel for "player level + 1". The cache is reused only when the level matches
	/// and the list is non-empty, so an empty result is recomputed on every call. Example: at
	/// player level 4, canMake() scans for level 5, and a second call returns the stored list
	/// without scanning.
	/// </summary>
	public static List<string> canMake(int pMaxLevel=999) {
		if(pMaxLevel == 999) {
			pMaxLevel = Player.instance.level+1;
		}
		if(pMaxLevel == lastLevel && userItems.Count > 0)
			return userItems;

		userItems.Clear();
		EntityBase eb;
		// Null slots are logged and skipped, and prefabs without EntityBase are ignored. Empty
		// names and duplicates are dropped, so items keep the order in which they were first seen.
		for(int i=0; i < Entities.instance.prefabs.Length; i++) {
			if(instance.prefabs[i] == null) {
				Debug.LogError("NULL PREFAB "+i);
				continue;
			}
			eb = Entities.instance.prefabs[i].GetComponent<EntityBase>();
			if(eb == null)
				continue;

			string[] prodItems = eb.getMyProduction(pMaxLevel);
			foreach(string pName in prodItems) {
				if(pName != string.Empty && !userItems.Contains(pName))
					userItems.Add(pName);
			}
		}

		lastLevel = pMaxLevel;
		return userItems;
	}
	
	/// <summary>
	/// Builds a fresh list on each call, with no cache, and skips FRUIT entities, which canMake
	/// includes.
	/// </summary>
	public static List<string> getNewProduction(int pLevel) {
		List<string> lst = new List<string>();
		EntityBase eb = null;
		foreach(GameObject pr in instance.prefabs) {
			if(pr == null)
				continue;
			eb = pr.GetComponent<EntityBase>();
			if(eb == null || eb.WhoAmI == EntityTypes.FRUIT)
				continue;

			string[] prodItems = eb.getNewProduction(pLevel);
			foreach(string pName in prodItems) {
				if(pName != string.Empty && !lst.Contains(pName))
					lst.Add(pName);
			}
		}
		return lst;
	}

	/// <summary>
	/// Searches in two passes: first an exact prefab name, then any EntityDecor whose state list
	/// has that name, so a decor state name resolves to its owning prefab. The first match in array
	/// order wins, and null is returned when nothing matches.
	/// </summary>
	public static GameObject GetEntityPrefab(string prefabName) {
		foreach(GameObject pr in instance.prefabs) {
			if(pr != null && pr.name == prefabName)
				return pr;
		}

		EntityDecor decor = null;
		foreach(GameObject pr in instance.prefabs) {
			if(pr == null)
				continue;

			decor = pr.GetComponent<EntityDecor>();
			if(decor == null)
				continue;

			foreach(EntityStateType est in decor.states) {
				if(est.name == prefabName)
					return pr;
			}
		}
		return null;
	}

	public static GameObject LoadEntity(JSONObject entityData, bool firstRun = false) {
		string assetName = entityData.GetField("asset", null).str;
		GameObject entityPrefab = GetEntityPrefab(assetName);
		if(entityPrefab == null) {
			Debug.LogError("prefab "+assetName+" not found!");
			return null;
		}

		GameObject newEntity = (GameObject)Instantiate(entityPrefab);
		// Removes Unity's "(Clone)" suffix so the instance name equals the prefab name that
		// GetEntityPrefab matches on.
		newEntity.name = newEntity.name.Replace("(Clone)", string.Empty);

		EntityBase eb = newEntity.GetComponent<EntityBase>();
		if(eb) {
			eb.LoadParameters(entityData);
		}
		return newEntity;
	}

	/// <summary>
	/// Calls Awake directly on every EntityBase already in the scene before new records are loaded.
	/// </summary>
	public void beforeLoad() {
		EntityBase[] ocs = FindObjectsOfType(typeof(EntityBase)) as EntityBase[];
		foreach(EntityBase oc in ocs) {
			if(oc != null && oc.gameObject != null)
				oc.Awake();
		}
	}

	public static void LoadEntities(JSONObject serializedEntities) {
		instance.beforeLoad();
		
		foreach(JSONObject entityData in serializedEntities.list) {
			// The cast to object forces a plain reference check instead of any == overload on
			// JSONObject.
			if((object)entityData == null)
				continue;

			LoadEntity(entityData, true);
		}
	}

	/// <summary>
	/// Must be started as a coroutine; the two yields delay loading the default level by two
	/// frames. The snapshot is refreshed afterwards.
	/// </summary>
	public static IEnumerator updateEntities() {
		yield return null;
		yield return null;

		// Create default level
		JSONObject serializedEntities = new JSONObject(Profile.instance.defaultEntities.text);
		foreach(JSONObject entityData in serializedEntities.list) {
			LoadEntity(entityData, false);
		}
		collectEnteties();
	}

	/// <summary>
	/// Runs after loading: reattaches entities to their parents, hides the preloader and disables
	/// terrain colliders. Chests are placed only when a friend is given, and the entity snapshot is
	/// refreshed last.
	/// </summary>
	public static void postLoader(Friend pFriend) {
		EntityBase[] myEnteties = PlayerEntities.getEnteties(string.Empty, string.Empty, -1, 0f, 0f, false);
		foreach(EntityBase eb in myEnteties) {
			eb.AttachToParent();
		}
		PlayerEntities.instance.renestPets = false;
		
		// hide loader
		preloader.instance.hide();

		if(Terrains.instance) {
			Terrains.instance.disableColliders();
		}
		
		if(pFriend != null)
			Chestprocessor.instance.PlaceNewChests(pFriend);

		HiddenObjectProcessor.instance.reGenerate(true, false);

		SpecialOffer.loaded();
		collectEnteties();
	}

	public static void DestroyEntity(GameObject destroyEntity) {
		if(destroyEntity)
			Destroy(destroyEntity);
			
		// The snapshot is refreshed only once Profile.loaded is true.
		if(Profile.loaded)
			collectEnteties();
	}
	
	public static void disableAllClickers() {
		// Passing true includes inactive children.
		clickIco[] ci = PlayerEntities.instance.gameObject.GetComponentsInChildren<clickIco>(true);
		foreach(clickIco cl in ci)
			cl.gameObject.SetActive(false);
	}
}


[System.Serializable]
public class EntityStateType {
	
	public string name;
	public string iconName;
	public int timer = 0;
	public int PlayerLevel = 1;
	public ItemPrice[] requiredItems;
	public EntityDropItem[] dropItems;
	public SituationView[] situations;
	public changeViewType AutoChangeType;
	public PlaintState plaintState;
	public bool autoDrop;
	public string nextState;
	public int countCanDrop = 0;
	public int droppedCount = 0;
	public bool showHider = false;

	/// <summary>
	/// A value of -1 marks a cache that has not been computed yet.
	/// </summary>
	int cachedDropCount = -1;
	int cachedNeedCount = -1;

	/// <summary>
	/// Caches the first non-experience drop's maxCount in cachedDropCount; a zero result is not cached and the
	/// drop list is rescanned on each call. Example: drops experience then wood with maxCount 3
	/// give 3.
	/// </summary>
	public int dropCount() {
		if(cachedDropCount >= 0)
			return cachedDropCount;

		foreach(EntityDropItem ed in dropItems)
			if(ed.itemType != "experience") {
				cachedDropCount = ed.maxCount;
				return cachedDropCount;
			}
		return 0;
	}

	public string needIcon() {
		if(requiredItems.Length > 0)
			return requiredItems[0].typeName;
		else
			return string.Empty;
	}

	/// <summary>
	/// Unlike dropCount, this also caches a result of zero, so requiredItems is read only on the
	/// first call.
	/// </summary>
	public int needCount() {
		if(cachedNeedCount < 0) {
			if(requiredItems.Length > 0)
				cachedNeedCount = requiredItems[0].count;
			else
				cachedNeedCount = 0;
		}
		return cachedNeedCount;
	}

	public JSONObject serialize() {
		JSONObject res = new JSONObject(JSONObject.Type.OBJECT);
		res.AddField("name", name);

		JSONObject reqs = new JSONObject(JSONObject.Type.ARRAY);
		if(requiredItems != null) {
			foreach(ItemPrice ip in requiredItems) {
				if(ip == null)
					continue;
				reqs.Add(ip.serialize());
			}
		}
		res.AddField("required", reqs);

		JSONObject drop = new JSONObject(JSONObject.Type.ARRAY);
		if(dropItems != null) {
			foreach(EntityDropItem ip in dropItems) {
				if(ip == null)
					continue;
				drop.Add(ip.serialize());
			}
		}
		res.AddField("drops", drop);
		res.AddField("timer", timer);

		// droppedCount is written only when both it and countCanDrop are positive.
		if(countCanDrop > 0 && droppedCount > 0)
			res.AddField("droppedCount", droppedCount);
		return res;
	}

	public void unserialize(JSONObject data) {
		// Data with a different state name is ignored entirely, and timer is overwritten only by a
		// positive value.
		if(!data.HasField("name") || data.GetField("name", null).str != name)
			return;

		int pos = 0;

		if(data.HasField("timer")) {
			pos = (int)data.GetField("timer", null).n;
			if(pos > 0)
				timer = pos;
		}

		pos = 0;
		JSONObject reqs = data.GetField("required", null);
		if((object)reqs != null) {
			// The array is sized to the full list, and entries without "name" are skipped, which
			// leaves null slots at the end. For example, three entries where one has no name give
			// a length-3 array whose last slot is null; serialize skips such nulls.
			requiredItems = new ItemPrice[reqs.list.Count];
			foreach(JSONObject ip in reqs.list) {
				if((object)ip == null || !ip.HasField("name"))
					continue;
				requiredItems[pos++] = new ItemPrice(ip);
			}
		}

		JSONObject drop = data.GetField("drops", null);
		if((object)drop != null) {
			pos = 0;
			dropItems = new EntityDropItem[drop.list.Count];
			foreach(JSONObject ip in drop.list) {
				if((object)ip == null || !ip.HasField("name"))
					continue;
				dropItems[pos++] = new EntityDropItem(ip);
			}
		}
		if(data.HasField("droppedCount"))
			droppedCount = (int)data.GetField("droppedCount", null).n;
	}
}

[System.Serializable]
public class EntityDropItem {
	public string itemType;
	public int minCount = 1;
	public int maxCount = 1;
	public int chance = 100;

	public EntityDropItem(JSONObject data) {
		// With null data the defaults stay as min 1, max 1, chance 100, and itemType stays null.
		if((object)data != null) {
			itemType = data.GetField("name", null).str;
			minCount = (int)data.GetField("min", null).n;
			maxCount = (int)data.GetField("max", null).n;
			chance = (int)data.GetField("chance", null).n;
		}
	}

	public EntityDropItem(string pName) {
		itemType = pName;
	}

	/// <summary>
	/// Sets a fixed amount, with min and max both equal to count.
	/// </summary>
	public EntityDropItem(string pName, int count) {
		itemType = pName;
		minCount = count;
		maxCount = count;
	}

	public JSONObject serialize() {
		JSONObject res = new JSONObject(JSONObject.Type.OBJECT);
		res.AddField("name", itemType);
		res.AddField("min", minCount);
		res.AddField("max", maxCount);
		res.AddField("chance", chance);
		return res;
	}
}

[System.Serializable]
public class EntityControlCollider {
	public Collider colliderObject;
	public Vector3 center;
}
