/*
 * Data holders for a quest. QuestType has a name, a building and lists of required and reward
 * items, and round-trips through JSON fields name, building, onway, required and reward; QuestItem
 * is a name and count pair whose haveCount is filled by checkDone. isDone, minLevel, maxLevel and
 * haveCount aren't written to JSON.
 */
using System.Collections.Generic;

[System.Serializable]
public class QuestType 
{
	public string name;	
	public string building;
	public List<QuestItem> requiredItems = new List<QuestItem>();
	public List<QuestItem> rewardItems = new List<QuestItem>();
	public bool isDone;
    public bool onWay;
    public int minLevel;
    public int maxLevel;
	
	public QuestType(string pName, string pBuilding) 
	{
		name = pName;
		building = pBuilding;
	}

	/// <summary>
	/// name, building and onway must be present because their fields are read directly; required
	/// and reward may be missing and leave their lists empty.
	/// </summary>
	public QuestType (JSONObject data) 
	{
		name = data.GetField("name").str;
		building = data.GetField("building").str;
		onWay = data.GetField("onway").b;
		requiredItems.Clear();
		JSONObject ro = data.GetField("required");
		if (ro != null) 
		{
			foreach(JSONObject r in ro.list) 
			{
				requiredItems.Add(new QuestItem(r));
			}
		}
		rewardItems.Clear();
		JSONObject ri = data.GetField("reward");
		if (ri != null) 
		{
			foreach(JSONObject r in ri.list) 
			{
				rewardItems.Add(new QuestItem(r));
			}
		}
    }

    /// <summary>
    /// Merges by item name: an existing entry's count grows, otherwise a new one is added; e.g.
    /// adding 5 coins to an entry of 10 gives 15.
    /// </summary>
    public void addReward(string pName, int pCount)
    {
        for (int i = 0; i < rewardItems.Count; i++)
        {
            if (rewardItems[i] != null && rewardItems[i].itemName == pName)
            {
                rewardItems[i].count += pCount;
                return;
            }
        }
        rewardItems.Add(new QuestItem(pName, pCount));
    }

	public string  localeName () 
	{
		// Locale keys are the upper-cased names.
		return Language.GetValue(name.ToUpper());
	}

	public string localeBuilding () 
	{
		return Language.GetValue(building.ToUpper());
	}

	/// <summary>
	/// Keeps looping after a shortfall so every haveCount is refreshed from the inventory; a quest
	/// with no requirements counts as done.
	/// </summary>
	public bool checkDone () 
	{
		bool done = true;
		foreach(QuestItem ri in requiredItems) 
		{
			ri.haveCount = PlayerItems.itemCount(ri.itemName);
			if(ri.count>ri.haveCount) 
				done = false;
		}
		isDone = done;
        
		return done;
	}

    public JSONObject serialize(bool rebuild = false) 
    {		
		JSONObject quest = new JSONObject(JSONObject.Type.OBJECT);
		quest.AddField ("name",name);
		quest.AddField ("building",building);
		quest.AddField ("onway",onWay);
		JSONObject reqs = new JSONObject(JSONObject.Type.ARRAY);
		foreach(QuestItem ri in requiredItems) 
		{
			reqs.Add(ri.serialize());
		}
		quest.AddField ("required",reqs);
		JSONObject qrew = new JSONObject(JSONObject.Type.ARRAY);
		foreach(QuestItem ri in rewardItems) 
		{
			qrew.Add(ri.serialize());
		}
        quest.AddField("reward", qrew);
        return quest;
	}
}

[System.Serializable]
public class QuestItem 
{
	public string itemName;
	public int count;
	public int haveCount;
	
	public QuestItem (JSONObject data) 
	{
		itemName = data.GetField("name").str;
		// The JSON number is truncated to int.
		count = (int) data.GetField("count").n;	
	}
	
	public QuestItem (string pName, int pCount) 
	{
		itemName = pName;
		count = pCount;
	}
	
	public JSONObject serialize () 
	{
		JSONObject o = new JSONObject(JSONObject.Type.OBJECT);
	    o.AddField("name",itemName);
		o.AddField("count",count);
		return o;
	}
}
