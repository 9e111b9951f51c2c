using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

/// <summary>
/// The player's friends, keyed by their network id, with the farmer as the friend every player
/// has; the invite states and the social quests (log in, like, invite) of the FB quest window.
/// </summary>
public class Friends : MonoBehaviour
{
	public static Friends instance;
	// Needs saving.
	public static bool changed;
	// No friend list from the network yet.
	public static bool notReady = true;
	// The friend list is being loaded from the network.
	public static bool fromSocial;
	// The last social quest done, an FBQuestStage value.
	public static int questStage;

	public Dictionary<string, Friend> friends = new Dictionary<string, Friend>();
	public Texture farmerPicture;
	// FBQuestWindow.instance is set only by its visible setter, so the window is kept here.
	public FBQuestWindow questWindow;
	public string farmerId = "farmer";
	public string likePage = string.Empty;
	public int questReward = 5;

	static string data = string.Empty;
	static bool unserialized;

	/// <summary>
	/// The "Friends" profile part; once unSerialize has run it is read from the friends themselves.
	/// </summary>
	public static string SerializedData
	{
		get
		{
			if (unserialized)
			{
				List<object> list = new List<object>();
				foreach (Friend f in instance.friends.Values)
					list.Add(f.serialize());
				JsonObject res = new JsonObject();
				res.Add("stage", questStage);
				res.Add("friends", list);
				data = Json.encode(res);
				changed = false;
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
		WrapperBase.onInviteDoneHandler += inviteDone;
	}

	public void unSerialize()
	{
		friends.Clear();
		questStage = 0;
		if (!string.IsNullOrEmpty(data))
		{
			JsonObject saved = (JsonObject)Json.decode(data);
			questStage = Convert.ToInt32(saved["stage"]);
			foreach (object o in (List<object>)saved["friends"])
			{
				Friend f = new Friend((JsonObject)o);
				friends[f.FBid] = f;
			}
		}
		if (!friends.ContainsKey(farmerId))
			friends[farmerId] = new Friend(farmerId, "NAME_FERMER", 1, true);
		unserialized = true;
	}

	/// <summary>
	/// Takes the friend list from the network: known friends keep their hires, invites and chest.
	/// </summary>
	public void addFriends(List<Friend> list)
	{
		foreach (Friend f in list)
		{
			if (friends.ContainsKey(f.FBid))
			{
				Friend old = friends[f.FBid];
				old.Name = f.Name;
				old.level = f.level;
				old.realFriend = f.realFriend;
				old.picture = f.picture;
			}
			else
				friends[f.FBid] = f;
		}
		fromSocial = false;
		notReady = false;
		changed = true;
	}

	public int countReal()
	{
		int n = 0;
		foreach (Friend f in friends.Values)
			if (f.realFriend)
				n++;
		return n;
	}

	/// <summary>
	/// The friends who can still be invited; null when there are none.
	/// </summary>
	public Friend[] notRealFriends()
	{
		List<Friend> res = new List<Friend>();
		foreach (Friend f in friends.Values)
			if (!f.realFriend && (f.inviteState == friendInviteState.NONE || f.inviteState == friendInviteState.CHOOSEN))
				res.Add(f);
		return res.Count > 0 ? res.ToArray() : null;
	}

	/// <summary>
	/// Makes every invited friend invitable again.
	/// </summary>
	public void clearStates()
	{
		foreach (Friend f in friends.Values)
			if (!f.realFriend)
				f.inviteState = friendInviteState.NONE;
		changed = true;
	}

	// Highest level first.
	public static int compByLvl(Friend a, Friend b)
	{
		return b.level.CompareTo(a.level);
	}

	// Fewest hires (the cheapest) first.
	public static int compByWorks(Friend a, Friend b)
	{
		return a.works.CompareTo(b.works);
	}

	public static bool questWindowVisible()
	{
		return instance != null && instance.questWindow != null && instance.questWindow.visible;
	}

	public void showQuestWindow()
	{
		Control.Disable();
		questWindow.visible = true;
	}

	public void hideQuestWindow()
	{
		questWindow.visible = false;
	}

	/// <summary>
	/// Social quests are done in order; each one pays questReward rubies once: signing in and
	/// opening the like page at once, the invite quest when invites are sent (inviteDone).
	/// </summary>
	public void FBButtonPressed(int fbType)
	{
		if (fbType != questStage + 1)
			return;
		if (fbType == (int)FBQuestStage.LOGIN)
		{
			if (WrapperBase.myAcc == null)
				WrapperBase.instance.login();
			if (WrapperBase.myAcc == null)
				return;
		}
		else if (fbType == (int)FBQuestStage.LIKE)
			Application.OpenURL(likePage);
		else
		{
			GUID.instance.ShowInviteFriends();
			return;
		}
		questDone(fbType);
	}

	void inviteDone()
	{
		if (questStage == (int)FBQuestStage.LIKE)
			questDone((int)FBQuestStage.INVITE);
	}

	void questDone(int fbType)
	{
		questStage = fbType;
		changed = true;
		PlayerItems.AddItem(PlayerItems.rubyName, questReward, null, false, true);
		questWindow.Init();
	}
}
