/*
 * Defines serializable item data and a scene-wide registry of item types; ItemPrice converts to
 * and from JSON using the keys name and count.
 */
using UnityEngine;
using System;

[Serializable]
public class ItemTypeBase {
	public string name;

	public bool CanBeUsed() {
		return true;
	}
}

[System.Serializable]
public class ItemType : ItemTypeBase {
	[System.NonSerialized]public EntityType entityType;
	public ItemCategory category;
	public bool plantable;
}

[System.Serializable]
public class ItemPrice {
	public string typeName;
	public int count;

	/// <summary>
	/// Reads the same keys that serialize writes; the numeric count is cast to int, so 2.7 becomes
	/// 2.
	/// </summary>
	public ItemPrice(JSONObject data) {
		typeName = data.GetField("name").str;
		count = (int)data.GetField("count").n;
	}

	public ItemPrice(string pName, int pCount) {
		typeName = pName;
		count = pCount;
	}

	public JSONObject serialize() {
		JSONObject ret = new JSONObject(JSONObject.Type.OBJECT);
		ret.AddField("name", typeName);
		ret.AddField("count", count);
		return ret;
	}
}

public class Items : MonoBehaviour {
	
	public GameObject defaultPrefab;
	public ItemType[] types;
	public static Items instance;
	
	private void Awake() {
		instance = this;
	}


	/// <summary>
	/// Linear search that returns the first type whose name matches, or null if none does; Awake
	/// must already have set instance.
	/// </summary>
	public static ItemType GetItemType(string name) {
		foreach (ItemType t in instance.types) {
			if (t.name == name) {
				return t;
			}
		}
		return null;
	}
}
