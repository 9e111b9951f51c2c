/*
 * Reads the tab-separated "quest" table into three static lookups: reward lists keyed by building,
 * coin price and experience keyed by quest name. A row starting with "name" is the header that
 * maps column titles to indexes, so it must come before any data row. ItemPrice, ItemExp and
 * AvailItem query those lookups, giving 0 or null for unknown names.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ItemQuestType 
{
    public string name;	
    public ItemPrice[] reward;
}

public class QuestTable : TableBase
{
    public static Dictionary<string, List<ItemQuestType>> buildings = new Dictionary<string, List<ItemQuestType>>();
    public static Dictionary<string, int> prices = new Dictionary<string, int>();
    public static Dictionary<string, int> exp = new Dictionary<string, int>();
    
    public static void Load()
    {
        var index = new Hashtable();
        var tab = Tables.GetTable("quest");
        foreach (string str in tab.lines) 
        {
            string[] vs = str.Split('\t');
            string name = vs[0];
            if (name == string.Empty) 
                continue;

            else if (name == "name") 
            {
                // Hashtable.Add throws on a repeated column title or a second header row.
                for (int i = 0; i < vs.Length; i++)                
                    index.Add(vs[i], i);                    
            }
            else 
            {
                var newVal = new ItemQuestType();
                newVal.name = name;
                newVal.reward = new ItemPrice[2];
                // Rewards are always experience then coin; reward[0] feeds exp and reward[1] feeds
                // prices.
                newVal.reward[0] = new ItemPrice("experience", GetInt(vs, index["experience"]));
                newVal.reward[1] = new ItemPrice("coin", GetInt(vs, index["coin"]));

                // The first row for a name sets its price and experience; later duplicates are
                // still added to buildings.
                if (!prices.ContainsKey(name)) 
                    prices[name] = newVal.reward[1].count;
                
                if (!exp.ContainsKey(name)) 
                    exp[name] = newVal.reward[0].count;

                // The building cell may hold several names split by semicolons, trimmed with
                // empties skipped; e.g. "mill; bakery" adds the same ItemQuestType instance to
                // both lists.
                string[] mobs = GetCell(vs, index["building"]).Split(';');
                foreach (string mob in mobs) 
                {
                    var m = mob.Trim();
                    if (m != string.Empty) 
                    {									
                        if (!buildings.ContainsKey(m)) 
                        {						 
                            buildings[m] = new List<ItemQuestType>();
                        }
                        buildings[m].Add(newVal);
                    }
                }
            }
        }
    }

    public static int ItemPrice(string pName, bool ruby = false)
    {
        if (prices.ContainsKey(pName))
        {
            // The ruby price is an eighth of the coin price plus one, truncated: 100 coins give
            // 12.5 + 1 = 13.5, so 13.
            if (ruby) return (int)((prices[pName] * 0.125f) + 1);
            else return prices[pName];
        }
        else
            return 0;
    }

    public static int ItemExp(string pName)
    {
        if (prices.ContainsKey(pName))
            return exp[pName];
        else
            return 0;
    }

	public static List<ItemQuestType> AvailItem (string mob) 
	{
		// An unknown building gives null, not an empty list.
		if(!buildings.ContainsKey(mob))
			return null;
		return buildings[mob];
	}
}
