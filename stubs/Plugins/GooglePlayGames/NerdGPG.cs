// Stand-in for the Google Play Games plug-in: NerdGPG, GPGAchievement and the GPGSocial platform.
// The player signs in when the game asks (Authenticate); a new run of the game starts signed out.
// The service offers the achievements of Resources/googleplay.txt; it records and prints the unlocks
// and increments it receives, and keeps them over a restart of the game.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GPGAchievement : IAchievement
{
	public string id { get; set; }
	public bool completed { get; set; }
	// Steps of an incremental achievement (0 for one that is only unlocked) and the steps made.
	public int totalSteps;
	public int currentSteps;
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

	/// <summary>
	/// googleplay.txt has tab-separated lines "achievement ID STEPS" (STEPS 0: unlocked, not incremented).
	/// </summary>
	public static NerdGPG Instance()
	{
		if (instance == null)
		{
			instance = new NerdGPG();
			TextAsset t = (TextAsset)Resources.Load("googleplay", typeof(TextAsset));
			foreach (string line in t.text.Replace("\r", string.Empty).Split('\n'))
			{
				string[] c = line.Split('\t');
				if (c.Length > 2 && c[0] == "achievement")
					instance.published.Add(new GPGAchievement { id = c[1], totalSteps = int.Parse(c[2]) });
			}
		}
		return instance;
	}

	public void showLeaderBoards(string id)
	{
		Debug.Log("GPG: leaderboard " + id + (GPGSocial.signedIn ? " shown" : " not shown (not signed in)"));
	}

	public void unlockAchievement(string id, Action<bool> callback)
	{
		GPGAchievement a = published.Find(x => x.id == id);
		bool done = GPGSocial.signedIn && a != null;
		if (done)
		{
			unlocked.Add(id);
			a.completed = true;
			Debug.Log("GPG: unlocked " + id);
		}
		callback(done);
	}

	public void incrementAchievement(string id, int steps, Action<bool> callback)
	{
		GPGAchievement a = published.Find(x => x.id == id && x.totalSteps > 0);
		bool done = GPGSocial.signedIn && a != null;
		if (done)
		{
			int before;
			increments.TryGetValue(id, out before);
			increments[id] = before + steps;
			a.currentSteps = Math.Min(a.totalSteps, a.currentSteps + steps);
			a.completed = a.currentSteps == a.totalSteps;
			Debug.Log("GPG: " + id + " " + a.currentSteps + "/" + a.totalSteps);
		}
		callback(done);
	}
}

public class GPGSocial : ISocialPlatform, ILocalUser
{
	internal static bool signedIn;

	public ILocalUser localUser
	{
		get { return this; }
	}

	public bool authenticated
	{
		get { return signedIn; }
	}

	public void Authenticate(Action<bool> callback)
	{
		signedIn = true;
		Debug.Log("GPG: signed in");
		callback(true);
	}

	// The loaded list is a copy: it shows later changes only when loaded again.
	public void LoadAchievements(Action<IAchievement[]> callback)
	{
		NerdGPG gpg = NerdGPG.Instance();
		if (signedIn)
			gpg.acList = gpg.published.ConvertAll(a => new GPGAchievement { id = a.id, completed = a.completed, totalSteps = a.totalSteps, currentSteps = a.currentSteps });
		callback(signedIn ? gpg.acList.ToArray() : new IAchievement[0]);
	}

	public void ShowAchievementsUI()
	{
		Debug.Log("GPG: achievements" + (signedIn ? " shown" : " not shown (not signed in)"));
	}
}
