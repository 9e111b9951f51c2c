/*
 * One lockable terrain whose enabled flag mirrors Terrains.instance.enTerrs at its own index and
 * switches the colliders of its child entities. Start and loadData copy the flag in. buy takes the
 * price from the player, sets the flag in both places, rebuilds the fence and refreshes the cached
 * serialization.
 */
using UnityEngine;

public class closedTerrain : MonoBehaviour {
	public int terrainNumber;
	public bool terrainEnabled;
	public ItemPrice[] price;

	void Start () {
		terrainEnabled = Terrains.instance.enTerrs[terrainNumber];
		enableColliders(terrainEnabled);
	}

	void enableColliders(bool pEnable)
	{
		EntityBase[] entities = GetComponentsInChildren<EntityBase>();
		foreach(EntityBase ent in entities)
		{
			Collider[] cols = ent.GetComponents<Collider>();
			foreach(Collider col in cols)
			{
				col.enabled = pEnable;
			}
		}
	}

	public JSONObject Serialize()
	{
		JSONObject output = new JSONObject(JSONObject.Type.OBJECT);
		output.AddField("terrainNumber", terrainNumber);
		output.AddField("terrainEnabled", terrainEnabled);
		return output;
	}

	public void loadData (JSONObject data)
	{
		// Without a terrainEnabled field, the terrain keeps its current state.
		if(data.HasField("terrainEnabled"))
		{
			terrainEnabled = data.GetField("terrainEnabled").b;
			Terrains.instance.enTerrs[terrainNumber] = terrainEnabled;
			enableColliders(terrainEnabled);
		}
	}
	
	public void buy()
	{
		// Enabled terrains are left alone. Every price entry is checked before any is removed, so
		// a shortfall takes nothing.
		if (!terrainEnabled)
		{
			foreach (ItemPrice it in price)
			{
				if (PlayerItems.itemCount(it.typeName) < it.count)
				{
					GUID.instance.notEnought(this);
					return;
				}
			}
				
			foreach (ItemPrice it in price)
			{
				PlayerItems.RemoveItem(it.typeName, it.count, gameObject, "OpenTerrain");
			}
			NerdFlurry.log ("Gameplay - Zone Unlocked "+terrainNumber , NerdFlurry.userLevel()+NerdFlurry.userCoins()+NerdFlurry.userRubies()+NerdFlurry.totalTime()+NerdFlurry.levTime());

			Terrains.instance.enTerrs[terrainNumber] = true;
			terrainEnabled = true;
			enableColliders(terrainEnabled);
			Terrains.instance.wallCleaner();
			Terrains.instance.Serialize(true);

		}
	}

	public bool operationEnabled()
	{
		if(terrainEnabled)
		{
			return true;
		}
		return false;
	}
}
