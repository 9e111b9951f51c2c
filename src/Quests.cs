using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The truck orders on the board: always maxQuests of them, each asking a building of the quest
/// table for goods the player can make, paid with those goods' coins and experience.
/// </summary>
public static class Quests
{
	public static int maxQuests = 4;
	public static List<QuestType> quests = new List<QuestType>();
	public static string serializedQuests = string.Empty;

	public static void Unserialize()
	{
		quests.Clear();
		foreach (JSONObject q in new JSONObject(serializedQuests).list)
			quests.Add(new QuestType(q));
		// The desk shows which orders can be sent, so it follows the items.
		PlayerItems.ItemsUpdatedEvent -= prepareQuests;
		PlayerItems.ItemsUpdatedEvent += prepareQuests;
		fillQuests();
	}

	public static void fillQuests()
	{
		while (quests.Count < maxQuests)
		{
			QuestType q = newQuest();
			if (q == null)
				break;
			quests.Add(q);
		}
		save();
		prepareQuests();
	}

	public static void delQuest(QuestType q)
	{
		quests.Remove(q);
		save();
		prepareQuests();
	}

	/// <summary>
	/// Refreshes isDone and haveCount of every order and the desk.
	/// </summary>
	public static void prepareQuests()
	{
		foreach (QuestType q in quests)
			q.checkDone();
		if (DeskBuilding.instance)
			DeskBuilding.instance.check();
	}

	static void save()
	{
		JSONObject list = new JSONObject(JSONObject.Type.ARRAY);
		foreach (QuestType q in quests)
			list.Add(q.serialize());
		serializedQuests = list.print();
	}

	/// <summary>
	/// One to three different goods, 2 to 5 of each; null when the player can make nothing asked for.
	/// </summary>
	static QuestType newQuest()
	{
		List<string> can = Entities.canMake();
		List<string> buildings = new List<string>();
		foreach (KeyValuePair<string, List<ItemQuestType>> b in QuestTable.buildings)
			if (b.Value.Exists(i => can.Contains(i.name)))
				buildings.Add(b.Key);
		if (buildings.Count == 0)
			return null;
		string building = buildings[Random.Range(0, buildings.Count)];
		List<ItemQuestType> items = QuestTable.AvailItem(building).FindAll(i => can.Contains(i.name));
		QuestType q = new QuestType(building, building);
		int n = Random.Range(1, Mathf.Min(items.Count, 3) + 1);
		for (int k = 0; k < n; k++)
		{
			ItemQuestType item = items[Random.Range(0, items.Count)];
			items.Remove(item);
			int count = Random.Range(2, 6);
			q.requiredItems.Add(new QuestItem(item.name, count));
			q.addReward(PlayerItems.coinName, QuestTable.ItemPrice(item.name) * count);
			q.addReward(PlayerItems.ExperienceName, QuestTable.ItemExp(item.name) * count);
		}
		return q;
	}
}
