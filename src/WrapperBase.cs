using System;
using System.Collections;
using UnityEngine;
using Prime31;

/// <summary>
/// The player's social-network account: the signed-in user (myAcc, with the own farm's chest),
/// invites and wall posts. A subclass makes the network's own calls.
/// </summary>
public abstract class WrapperBase : MonoBehaviour
{
	public static WrapperBase instance;
	// null while not signed in.
	public static Friend myAcc;
	// The next sign-in was asked for by the player.
	public static bool firstLogin;
	// Needs saving.
	public static bool changed;
	// Raised after each invite dialog.
	public static event Action onInviteDoneHandler;

	// Pauses social polling while the bank is open.
	public bool checking;

	static string data = string.Empty;
	static bool unserialized;

	/// <summary>
	/// The "FB" profile part; once unSerialize has run it is read from myAcc itself.
	/// </summary>
	public static string serializedData
	{
		get
		{
			if (unserialized)
			{
				data = myAcc == null ? string.Empty : Json.encode(myAcc.serialize());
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
	}

	public abstract void login();
	public abstract void reLogin();
	public abstract bool connectionValid();
	public abstract void doPost(string kind, string msg, string picture, string link, string linkName, string caption, string description);
	public abstract void PostScore();
	protected abstract void invite(string ids);

	/// <summary>
	/// A saved account signs in again on the next frame, once Friends has read its own part.
	/// </summary>
	public void unSerialize()
	{
		myAcc = string.IsNullOrEmpty(data) ? null : new Friend((JsonObject)Json.decode(data));
		unserialized = true;
		if (myAcc != null)
			StartCoroutine(resume());
	}

	IEnumerator resume()
	{
		yield return null;
		reLogin();
	}

	/// <summary>
	/// Keeps the saved account (and its chest) when the same user signs in.
	/// </summary>
	protected void signedIn(string id, string name)
	{
		if (myAcc == null || myAcc.FBid != id)
			myAcc = new Friend(id, name, Player.instance.level, true);
		changed = true;
		if (firstLogin)
		{
			firstLogin = false;
			Profile.instance.checkNeedTransfer();
		}
	}

	/// <summary>
	/// "" opens the in-game invite list; otherwise invites the comma-separated ids.
	/// </summary>
	public void inviteFriends(string ids)
	{
		if (ids == string.Empty)
		{
			Control.Disable();
			GUID.instance.friendsWindow.visible = true;
			return;
		}
		invite(ids);
		if (onInviteDoneHandler != null)
			onInviteDoneHandler();
	}
}
