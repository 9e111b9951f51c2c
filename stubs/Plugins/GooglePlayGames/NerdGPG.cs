// Stand-in for the Google Play Games plug-in: NerdGPG, GPGAchievement and the GPGSocial platform.
// Not signed in unless a test signs in (GPGSocial.TestSignIn); unlocks and increments are recorded.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GPGAchievement : IAchievement
{
	public string id { get; set; }
	public bool completed { get; set; }
}

public class NerdGPG
{
	static NerdGPG instance;

	// The achievements the game loaded (filled by GPGSocial.LoadAchievements).
	public List<GPGAchievement> acList = new List<GPGAchievement>();
	// What the service holds: the achievements it offers, the unlocks and the increments it received.
	public List<GPGAchievement> published = new List<GPGAchievement>();
	public List<string> unlocked = new List<string>();
	public Dictionary<string, int> increments = new Dictionary<string, int>();
	internal bool signedIn;

	public static NerdGPG Instance()
	{
		if (instance == null)
			instance = new NerdGPG();
		return instance;
	}

	// Test hook: a new, signed-out service.
	internal static void Renew()
	{
		instance = null;
	}

	public void showLeaderBoards(string id)
	{
		Debug.Log("GPG: leaderboard " + id + (signedIn ? " shown" : " not shown (not signed in)"));
	}

	public void unlockAchievement(string id, Action<bool> callback)
	{
		if (signedIn)
		{
			unlocked.Add(id);
			GPGAchievement a = published.Find(x => x.id == id);
			if (a != null)
				a.completed = true;
		}
		callback(signedIn);
	}

	public void incrementAchievement(string id, int steps, Action<bool> callback)
	{
		if (signedIn)
		{
			int before;
			increments.TryGetValue(id, out before);
			increments[id] = before + steps;
		}
		callback(signedIn);
	}
}

public class GPGSocial : ISocialPlatform, ILocalUser
{
	// Test hook: signs the player in; the service offers the given achievements, none completed.
	public static void TestSignIn(params string[] achievementIds)
	{
		NerdGPG gpg = NerdGPG.Instance();
		gpg.signedIn = true;
		foreach (string id in achievementIds)
			gpg.published.Add(new GPGAchievement { id = id });
	}

	// Test hook: signed out, with nothing loaded or recorded.
	public static void TestSignOut()
	{
		NerdGPG.Renew();
	}

	public ILocalUser localUser
	{
		get { return this; }
	}

	public bool authenticated
	{
		get { return NerdGPG.Instance().signedIn; }
	}

	public void Authenticate(Action<bool> callback)
	{
		callback(authenticated);
	}

	public void LoadAchievements(Action<IAchievement[]> callback)
	{
		NerdGPG gpg = NerdGPG.Instance();
		if (gpg.signedIn)
			gpg.acList = new List<GPGAchievement>(gpg.published);
		callback(gpg.signedIn ? gpg.acList.ToArray() : new IAchievement[0]);
	}

	public void ShowAchievementsUI()
	{
		Debug.Log("GPG: achievements" + (authenticated ? " shown" : " not shown (not signed in)"));
	}
}
