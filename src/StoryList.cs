using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The story quests of the "story" table and what the player has done of them.
/// </summary>
public class StoryList : MonoBehaviour
{
	public static StoryList instance;
	public List<StoryQuest> quests = new List<StoryQuest>();

	static string data = string.Empty;
	static bool unserialized;

	/// <summary>
	/// The "story" profile part; once unSerialize has run it is read from the quests themselves.
	/// </summary>
	public static string serializedData
	{
		get
		{
			if (unserialized)
			{
				JSONObject output = new JSONObject(JSONObject.Type.OBJECT);
				foreach (StoryQuest q in instance.quests)
				{
					JSONObject o = new JSONObject(JSONObject.Type.OBJECT);
					o.AddField("seen", q.seen);
					o.AddField("done", q.done);
					o.AddField("counter", q.counter);
					output.AddField(q.name, o);
				}
				data = output.print();
			}
			return data;
		}
		set
		{
			data = value;
			unserialized = false;
		}
	}

	void Awake()
	{
		instance = this;
	}

	public static void unSerialize()
	{
		List<StoryQuest> quests = instance.quests;
		quests.Clear();
		Hashtable index = new Hashtable();
		foreach (string[] row in Tables.Rows("story", "name", index))
			quests.Add(new StoryQuest(row, index));
		JSONObject saved = new JSONObject(data);
		foreach (StoryQuest q in quests)
		{
			JSONObject o = saved.GetField(q.name);
			if (o == null)
				continue;
			q.seen = o.GetField("seen").b;
			q.done = o.GetField("done").b;
			q.counter = (int)o.GetField("counter").n;
		}
		unserialized = true;
	}

	/// <summary>
	/// Quests not yet claimed whose previous quest is claimed; NONE gives every type.
	/// </summary>
	public List<StoryQuest> getActiveQuests(StoryQuestType filter)
	{
		List<StoryQuest> res = new List<StoryQuest>();
		foreach (StoryQuest q in quests)
		{
			if (q.done || (filter != StoryQuestType.NONE && q.type != filter))
				continue;
			StoryQuest prev = quests.Find(p => p.name == q.after);
			if (prev == null || prev.done)
				res.Add(q);
		}
		return res;
	}

	/// <summary>
	/// A production was sped up; product may be "".
	/// </summary>
	public static void speedUp(string product)
	{
		foreach (StoryQuest q in instance.getActiveQuests(StoryQuestType.SPEEDUP))
			if (q.target == string.Empty || q.target == product)
				q.counter++;
	}

	/// <summary>
	/// Pays a finished quest and shows the quests it opens.
	/// </summary>
	public static void claim(StoryQuest q)
	{
		q.done = true;
		foreach (ItemPrice r in q.reward)
			PlayerItems.AddItem(r.typeName, r.count);
		GUID.instance.facedQList.init();
	}
}
