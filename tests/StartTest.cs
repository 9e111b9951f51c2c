using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

// A new game starts through the example's scene, saves on quit and continues from the same save folder.
public class StartTest
{
	static string[] Farm()
	{
		return PlayerEntities.getEnteties().Select(e => e.name + " " + e.ID).OrderBy(s => s).ToArray();
	}

	[Fact]
	public void NewGameStartsSavesAndContinues()
	{
		string save = Path.Combine(Path.GetTempPath(), "start-test-" + Guid.NewGuid().ToString("N"));
		try
		{
			Play.Load(save);
			Assert.True(Scene.Started);
			Assert.False(preloader.instance.gameObject.activeSelf);
			string[] defaults = new JSONObject(Profile.instance.defaultEntities.text).list.Select(e => e.GetField("asset").str).OrderBy(s => s).ToArray();
			// the default farm (the trees' fruits are entities too)
			Assert.Equal(defaults, PlayerEntities.getEnteties().Select(e => e.name).Where(defaults.Contains).OrderBy(s => s).ToArray());
			Assert.True(PlayerItems.itemCount(PlayerItems.coinName) > 0);
			string[] farm = Farm();
			string items = PlayerItems.Serialize();
			int level = Player.instance.level;

			Assert.Equal("quit", Commands.Run("quit"));
			Assert.True(Engine.quit);

			Play.Load(save);
			Assert.True(Scene.Started);
			Assert.Equal(farm, Farm());
			Assert.Equal(items, PlayerItems.Serialize());
			Assert.Equal(level, Player.instance.level);
		}
		finally
		{
			if (Directory.Exists(save))
				Directory.Delete(save, true);
		}
	}
}
