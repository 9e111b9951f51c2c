using System;
using System.IO;
using System.Threading;
using Example;
using UnityEngine;
using Xunit;

// The tests' start: a new game in a fresh save folder (deleted after), through the example's scene loading.
static class Play
{
	// Every start draws the same random numbers (hidden pieces, orders, chests), so a test meets the
	// same game each run.
	public static void Load(string save, string server = "")
	{
		UnityEngine.Random.seed = 1;
		Scene.Load(save, server);
	}

	public static void NewGame(Action<string> play, bool pastTutorial = false, string server = "")
	{
		string save = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		try
		{
			Load(save, server);
			Assert.True(Scene.Started);
			if (pastTutorial)
			{
				// a player past the tutorial, as a restored profile ends it
				Traning.Stop();
				Scene.Frames(30);
				Control.Enable();
				Scene.Frames(5);
			}
			play(save);
		}
		finally
		{
			if (Directory.Exists(save))
				Directory.Delete(save, true);
		}
	}

	// a new run of the program on the same save folder
	public static void Restart(string save)
	{
		Assert.StartsWith("quit", Commands.Run("quit"));
		Load(save);
	}

	// The click path of an object: "Name[k]", the k-th among its siblings of that name.
	public static string ClickPath(GameObject go)
	{
		Transform t = go.transform, p = t.parent;
		int k = 0;
		for (int i = 0; i < p.childCount && p.GetChild(i) != t; i++)
			if (p.GetChild(i).name == t.name)
				k++;
		return Scene.PathOf(p.gameObject) + "/" + t.name + "[" + k + "]";
	}

	// a click that closes a window: its hide tween ends within the second after
	public static void ClickAndWait(string path)
	{
		Commands.Run("click " + path);
		Commands.Run("wait 1");
	}

	public static bool Shown(string path) => Scene.Find(path).activeInHierarchy;

	public static string Text(string path) => Scene.Find(path).GetComponent<UILabel>().text;

	// a player who has come to the level, its level-up window closed and today's bonus taken, so a restart opens no
	// bonus window
	public static void Reach(int level)
	{
		Player.AddExperience(PlayerExperience.instance.types[level - 1].experience - Player.instance.experience);
		Scene.Frames(10);
		ClickAndWait("GUID/LevelUp/Close");
		Player.lastBonusDay = DateTime.Now.ToString("yyyy-MM-dd");
	}

	public static void SetCount(string item, int count)
	{
		PlayerItems.RemoveItem(item, PlayerItems.itemCount(item), null, "test");
		PlayerItems.AddItem(item, count, null, false, false);
	}

	// Frames in real time too, while the server answers.
	public static void Until(Func<bool> done)
	{
		for (int i = 0; i < 300 && !done(); i++)
		{
			Scene.Frames(1);
			Thread.Sleep(20);
		}
		Scene.Frames(5);
	}
}
