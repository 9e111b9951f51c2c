/*
 * Tracks which of nine terrains are unlocked in enTerrs and rebuilds the fence to match.
 * wallCleaner replaces the fence, keeps walls on the unlocked borders and one tab for the next
 * locked terrain, then switches entity colliders by territory. doLoadData passes saved states to
 * the child closedTerrain objects and then runs wallCleaner. Serialize caches their JSON in a
 * static string.
 */
using UnityEngine;

public class Terrains : MonoBehaviour {
	public static Terrains instance;
	public static int[] terrLevels = {0, 4, 8, 12, 18, 23,29,36,43};
	public bool[] enTerrs = {true, false, false, false, false, false, false, false, false};
	public bool[] isForSale = new bool[9];
	public static string SerializedObjects = string.Empty;
	public GameObject fence;
	
	public static GameObject actualTab;
	
	void Awake () {
		instance = this;
	}

	public void wallCleaner()
	{
		if(fence != null)
		{
			Destroy(fence);
		}
		fence = (GameObject)Instantiate(Entities.GetEntityPrefab("Fence"));
		fence.name = fence.name.Replace("(Clone)", string.Empty);
		fence.transform.parent = gameObject.transform;
		GameObject[] tabs = fence.GetComponent<SaleTabs>().Tabs;
		foreach(Wall tempWall in fence.GetComponentsInChildren<Wall>())
		{
			// A wall stays if its terrain is unlocked and it has no neighbour, or if its terrain
			// is locked and its neighbour is unlocked. Each kept wall marks its terrain for sale,
			// and isForSale is only set here, not cleared.
			if((enTerrs[tempWall.myTerr] && tempWall.nextTo < 0)||((tempWall.nextTo >= 0) && !enTerrs[tempWall.myTerr] && enTerrs[tempWall.nextTo]))
			{
				tempWall.gameObject.SetActive(true);
				isForSale[tempWall.myTerr] = true;
			}
			else
			{
				Destroy(tempWall.gameObject);
			}
		}
		/////Tab patrol now it is available only tab and hided other
		bool deleted = false;
		// Unlocked terrains lose their tab, the first locked one keeps it as actualTab, and every
		// later tab is destroyed. Example: with terrains 0 and 1 unlocked, tab 0 goes, tab 1 stays
		// and the rest go.
		for(int i = 0; i < tabs.Length; i++)
		{
			if((deleted)||(instance.enTerrs[i+1]))
			{
				if(tabs[i] != null)
				{
					Destroy(tabs[i]);
				}
			}
			else
			{
				deleted = true;
				actualTab = tabs[i];
			}
		}
		
		disableColliders();
	}

	public bool checkElders(int num)
	{
		for(int i = 0; i < num; i++)
		{
			if (!enTerrs[i])
			{
				return false;
			}
		}
		return true;
	}

	public string Serialize(bool reBuild = false)
	{
		// Rebuilt only when the cache is empty or reBuild is set; closedTerrain.buy passes true
		// after an unlock.
		if (SerializedObjects == string.Empty || reBuild)
		{
			closedTerrain[] terrs = GetComponentsInChildren<closedTerrain>();
			SerializedObjects = string.Empty;
			JSONObject output = new JSONObject(JSONObject.Type.ARRAY);
			foreach (closedTerrain terr in terrs)
			{
				JSONObject outJo = terr.Serialize();
				if (outJo != null)
				{
					output.Add(outJo);
				}
			}
			SerializedObjects = output.print();
		}
		return SerializedObjects;
	}
	
	public void doLoadData (JSONObject data)
    {
		closedTerrain[] terrs = GetComponentsInChildren<closedTerrain>();
		// Entries with no matching terrain number are skipped.
		foreach (JSONObject obj in data.list)
		{
			int tNumber = (int)obj.GetField("terrainNumber").n;
			foreach (closedTerrain terr in terrs)
			{
				if (terr.terrainNumber == tNumber)
				{
					terr.loadData(obj);
					break;
				}
			}
		}
		wallCleaner();
	}
	
	public closedTerrain getByNumber(int pNr)
	{
		closedTerrain[] terrs = GetComponentsInChildren<closedTerrain>();
		foreach(closedTerrain terr in terrs)
		{
			if(terr.terrainNumber == pNr)
			{
				return terr;
			}
		}
		return null;
	}
	
	public void disableColliders()
	{
		EntityBase[] entities = Player.instance.gameObject.GetComponentsInChildren<EntityBase>();
		foreach(EntityBase ent in entities)
		{
			BoxCollider col = ent.GetComponent<BoxCollider>();
			if(col)
			{
				col.enabled = enTerrs[ent.territory_id];
			}
		}
	}
}

public class Wall:MonoBehaviour
{
	public int myTerr;
	public int nextTo = -1;
}
