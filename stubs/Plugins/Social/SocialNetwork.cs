// Stands in for the social network's sign-in service: the signed-in account, its friend list,
// friend invites and wall posts. It signs in as the account named in Resources/social.txt and
// lists the friends written there; invites and posts are printed, never sent.
using System.Collections.Generic;
using UnityEngine;

public class SocialUser
{
	public string id;
	public string name;
	public int level;
	// Plays the game too.
	public bool appUser;
}

public static class SocialNetwork
{
	// The signed-in account, null while signed out.
	public static SocialUser user;
	static List<SocialUser> friendList = new List<SocialUser>();

	/// <summary>
	/// social.txt has tab-separated lines "account ID NAME" and "friend ID NAME LEVEL APPUSER(0/1)".
	/// No account line means the sign-in fails (null).
	/// </summary>
	public static SocialUser login()
	{
		user = null;
		friendList.Clear();
		TextAsset t = (TextAsset)Resources.Load("social", typeof(TextAsset));
		foreach (string line in t.text.Replace("\r", string.Empty).Split('\n'))
		{
			string[] c = line.Split('\t');
			if (c.Length < 3)
				continue;
			SocialUser u = new SocialUser();
			u.id = c[1];
			u.name = c[2];
			if (c[0] == "account")
			{
				u.appUser = true;
				user = u;
			}
			else if (c[0] == "friend" && c.Length > 4)
			{
				u.level = int.Parse(c[3]);
				u.appUser = c[4] == "1";
				friendList.Add(u);
			}
		}
		Debug.Log(user == null ? "social: sign-in failed" : "social: signed in as " + user.id);
		return user;
	}

	public static void logout()
	{
		user = null;
	}

	public static List<SocialUser> friends()
	{
		return user == null ? new List<SocialUser>() : friendList;
	}

	public static void invite(string ids, string message)
	{
		Debug.Log("social: invite to " + ids + ": " + message);
	}

	public static void post(string kind, string msg, string picture, string link, string linkName, string caption, string description)
	{
		Debug.Log("social: post " + kind + ": " + msg + " [" + picture + ", " + link + ", " + linkName + ", " + caption + ", " + description + "]");
	}

	public static void postScore(int score)
	{
		Debug.Log("social: score " + score);
	}
}
