using UnityEngine;

/// <summary>
/// A town quarter: it opens at userLevel and holds town buildings, whose state it saves.
/// </summary>
public class Section : MonoBehaviour
{
	public int sectionNumber;
	public int userLevel;

	public bool operationEnabled()
	{
		return Player.instance.level >= userLevel;
	}

	/// <summary>
	/// A closed quarter tells the level it opens at; an open one leaves the tap unhandled.
	/// </summary>
	public bool OnClick()
	{
		if (operationEnabled())
			return false;
		GUID.instance.blockWait(userLevel);
		return true;
	}

	/// <summary>
	/// The buildings are saved by their place among the quarter's entities.
	/// </summary>
	public JSONObject Serialize()
	{
		JSONObject output = new JSONObject(JSONObject.Type.OBJECT);
		output.AddField("sectionNumber", sectionNumber);
		EntityBase[] ents = GetComponentsInChildren<EntityBase>(true);
		for (int i = 0; i < ents.Length; i++)
		{
			JSONObject e = ents[i].Serialize();
			if (e != null)
				output.AddField(i.ToString(), e);
		}
		return output;
	}

	/// <summary>
	/// A building that has already started is started again with its loaded state.
	/// </summary>
	public void loadData(JSONObject data)
	{
		EntityBase[] ents = GetComponentsInChildren<EntityBase>(true);
		for (int i = 0; i < ents.Length; i++)
		{
			if (!data.HasField(i.ToString()))
				continue;
			ents[i].LoadParameters(data.GetField(i.ToString()));
			if (ents[i].lounched)
				ents[i].lounch(true);
		}
	}
}
