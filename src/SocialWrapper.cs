/*
 * Forwards WrapperBase calls to the static SocialNetwork: login signs in, passes the user's id and
 * name to signedIn and hands the network's friends to Friends.instance. reLogin logs out first,
 * and posts and scores are sent only while both myAcc and SocialNetwork.user are set.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The WrapperBase of the game's social network (SocialNetwork): sign-in with the friend list,
/// invites and posts.
/// </summary>
public class SocialWrapper : WrapperBase
{
	public override void login()
	{
		// Set before the call and reset on a failed sign-in, so it stays true only after a
		// success.
		Friends.fromSocial = true;
		SocialUser me = SocialNetwork.login();
		if (me == null)
		{
			Friends.fromSocial = false;
			return;
		}
		signedIn(me.id, me.name);
		List<Friend> list = new List<Friend>();
		foreach (SocialUser u in SocialNetwork.friends())
			list.Add(new Friend(u.id, u.name, u.level, u.appUser));
		Friends.instance.addFriends(list);
	}

	public override void reLogin()
	{
		SocialNetwork.logout();
		login();
	}

	public override bool connectionValid()
	{
		return myAcc != null && SocialNetwork.user != null;
	}

	protected override void invite(string ids)
	{
		SocialNetwork.invite(ids, Language.GetValue("INVITE_TITLE"));
	}

	public override void doPost(string kind, string msg, string picture, string link, string linkName, string caption, string description)
	{
		if (connectionValid())
			SocialNetwork.post(kind, msg, picture, link, linkName, caption, description);
	}

	public override void PostScore()
	{
		if (connectionValid())
			SocialNetwork.postScore(Player.instance.experience);
	}
}
