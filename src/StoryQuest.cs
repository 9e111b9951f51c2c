using System.Collections;

/// <summary>
/// One story quest from the "story" table: a quest giver asks for count of target, by type.
/// </summary>
public class StoryQuest
{
	public string name;
	public string questgiver;
	public StoryQuestType type;
	// An entity name, a state name or an item name; "" in a SPEEDUP quest means any product.
	public string target;
	public int count;
	public ItemPrice[] reward;
	// Shown only once the quest of this name is done.
	public string after;
	public string text;

	public bool seen;
	public bool done;
	// SPEEDUP progress.
	public int counter;
	// The progress changed since the strip last looked.
	public bool progress;

	public StoryQuest(string[] row, Hashtable index)
	{
		name = row[0];
		questgiver = TableBase.GetCell(row, index["giver"]);
		type = (StoryQuestType)System.Enum.Parse(typeof(StoryQuestType), TableBase.GetCell(row, index["type"]));
		target = TableBase.GetCell(row, index["target"]);
		count = TableBase.GetInt(row, index["count"]);
		reward = TableBase.GetPrice(TableBase.GetCell(row, index["reward"]));
		after = TableBase.GetCell(row, index["after"]);
		text = TableBase.GetCell(row, index["text"]);
	}

	public int checkProgress()
	{
		int n = counter;
		switch (type)
		{
		case StoryQuestType.ENTITY:
			n = number(PlayerEntities.getEnteties(target));
			break;
		case StoryQuestType.STATE:
			n = number(PlayerEntities.getEnteties(string.Empty, target));
			break;
		case StoryQuestType.TOWNSTATE:
			n = 0;
			foreach (EntityBase e in Sections.instance.GetComponentsInChildren<EntityBase>(true))
				if (e.currentState != null && e.currentState.name == target)
					n++;
			break;
		case StoryQuestType.GETITEM:
			n = PlayerItems.itemCount(target);
			break;
		}
		return n < count ? n : count;
	}

	static int number(EntityBase[] ents)
	{
		return ents == null ? 0 : ents.Length;
	}

	public bool checkDone()
	{
		return done || checkProgress() >= count;
	}

	/// <summary>
	/// Sort order of the strip: ready to claim, then new, then changed, then the rest.
	/// </summary>
	public int getState()
	{
		if (checkDone())
			return 3;
		if (!seen)
			return 2;
		return progress ? 1 : 0;
	}
}
