using System;
using System.Collections.Generic;
using Prime31;

/// <summary>
/// A social-network friend (or the player's own account): level, hires as a town-shop worker,
/// invite state, the chest on their farm and the help clicks given there today.
/// </summary>
[Serializable]
public class Friend
{
	// Help clicks allowed on one friend's farm per day.
	public static int maxClicks = 5;

	public string FBid;
	public string Name;
	public int level;
	public int works;
	public bool realFriend;
	public friendInviteState inviteState;
	// A local image file; "" for none.
	public string picture = string.Empty;
	public chestData chest;
	public long clickDay = -1;
	public List<string> clicked = new List<string>();

	public Friend(string pId, string pName, int pLevel, bool pReal)
	{
		FBid = pId;
		Name = pName;
		level = pLevel;
		realFriend = pReal;
	}

	public Friend(JsonObject data)
	{
		FBid = data["id"].ToString();
		Name = data["name"].ToString();
		level = Convert.ToInt32(data["level"]);
		works = Convert.ToInt32(data["works"]);
		realFriend = Convert.ToBoolean(data["real"]);
		inviteState = (friendInviteState)Convert.ToInt32(data["invite"]);
		picture = data["picture"].ToString();
		clickDay = Convert.ToInt64(data["day"]);
		clicked.AddRange(data["clicks"].ToString().Split(new char[] {';'}, StringSplitOptions.RemoveEmptyEntries));
		if (data.ContainsKey("chest"))
			Chestprocessor.Generate(this, data);
	}

	public JsonObject serialize()
	{
		JsonObject data = new JsonObject();
		data.Add("id", FBid);
		data.Add("name", Name);
		data.Add("level", level);
		data.Add("works", works);
		data.Add("real", realFriend);
		data.Add("invite", (int)inviteState);
		data.Add("picture", picture);
		data.Add("day", clickDay);
		data.Add("clicks", string.Join(";", clicked.ToArray()));
		if (chest != null)
			data.Add("chest", chest.serialize());
		return data;
	}

	/// <summary>
	/// The clicks of an earlier day are forgotten.
	/// </summary>
	void today()
	{
		long day = Clocks.time / 86400;
		if (day != clickDay)
		{
			clickDay = day;
			clicked.Clear();
		}
	}

	public bool canClick(string entityId)
	{
		today();
		return clicked.Count < maxClicks && !clicked.Contains(entityId);
	}

	/// <summary>
	/// Records a help click on the entity; clickIco has already given its drops.
	/// </summary>
	public void doClick(EntityBase e)
	{
		today();
		clicked.Add(e.ID);
		Friends.changed = true;
		clickLost();
	}

	public void clickLost()
	{
		today();
		GUID.instance.facedQList.lost(maxClicks - clicked.Count);
	}
}
