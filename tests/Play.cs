using System;
using System.IO;
using Example;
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

	public static void NewGame(Action<string> play, bool pastTutorial = false)
	{
		string save = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		try
		{
			Load(save);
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
}
