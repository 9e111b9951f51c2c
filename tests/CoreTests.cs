/*
 * Each test loads the game from its own temporary save folder with Play.Load, acts through the
 * game's static classes, then asserts on their state or on the text they saved. xUnit builds a new
 * class instance for every test, so the Guid folder is never shared between tests. Dispose deletes
 * that folder. It also deletes the "-new" sibling that the server test uses for its fresh online
 * player. The server test writes two profiles into an empty server's data folder, one zipped and
 * one part by part, together with a gift file. It then checks that the online game finds, loads
 * and restores them.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Play;

// The rules of the core classes the jobs rest on: save and load, levels, clock and texts, the game server.
public class CoreTests : IDisposable
{
	/// <summary>
	/// A new Guid per instance keeps the saves of different tests apart, even when two tests load
	/// the same game.
	/// </summary>
	readonly string save = Path.Combine(Path.GetTempPath(), "core-test-" + Guid.NewGuid().ToString("N"));

	public void Dispose()
	{
		foreach (string d in new[] { save, save + "-new" })
			if (Directory.Exists(d))
				Directory.Delete(d, true);
	}

	// The saved parts but the farm's (an idle factory's "-5" timer becomes a short timer on load, as it always did).
	static string[] Saved()
	{
		// The values are compared as one ordered array, so a change in the order of Profile.keys
		// or in any value's text fails the round trip.
		return Profile.keys.Skip(1).Select(k => k + "=" + PlayerPrefs.GetString(k)).ToArray();
	}

	static int Threshold(int level)
	{
		// The list is indexed from zero, so level n reads entry n-1. The test at 156 shows that
		// the value is the total experience at which level n is reached: one point less still
		// leaves level 1.
		return PlayerExperience.instance.types[level - 1].experience;
	}

	[Fact]
	public void SaveAndLoadKeepItemsLevelAndBonusDays()
	{
		Play.Load(save);
		// The save folder is new, so adding Threshold(3) to a fresh player lands exactly on level
		// 3.
		Player.AddExperience(Threshold(3));
		// The expected count is taken before adding, because a new game may already hold some
		// wheat.
		int wheat = PlayerItems.itemCount("wheat") + 3;
		PlayerItems.AddItem("wheat", 3);
		// These fields are given values that the next load must bring back.
		Player.BonusDayNo = 4;
		Player.lastBonusDay = "2026-12-01";
		Player.needLike = false;
		Profile.instance.saveNow(true, false, "test");
		string[] saved = Saved();

		Play.Load(save);
		Assert.Equal(3, Player.instance.level);
		Assert.Equal(wheat, PlayerItems.itemCount("wheat"));
		Assert.Equal(4, Player.BonusDayNo);
		Assert.Equal("2026-12-01", Player.lastBonusDay);
		Assert.False(Player.needLike);
		// Saving straight after a load must write the same text as before, so load followed by
		// save loses nothing outside the farm's part.
		Profile.instance.saveNow(true, false, "test");
		Assert.Equal(saved, Saved());

		// on a friend's farm the own farm keeps its saved copy, what is earned is still saved
		string farm = PlayerPrefs.GetString("entities");
		// With MyFarm false the farm's entities are destroyed and a frame is run, yet the saved
		// "entities" text must not change.
		Profile.MyFarm = false;
		PlayerEntities.destroyNow();
		Scene.Frames(1);
		PlayerItems.AddItem("wheat", 1);
		Profile.instance.saveNow(true, false, "test");
		Assert.Equal(farm, PlayerPrefs.GetString("entities"));
		Play.Load(save);
		// The reload shows that the wheat earned while away was saved and that the own farm's
		// entities came back.
		Assert.Equal(wheat + 1, PlayerItems.itemCount("wheat"));
		Assert.NotEmpty(PlayerEntities.getEnteties());
	}

	[Fact]
	public void LevelChangesAtTheThresholdsAndTheLevelUpFiresOnce()
	{
		Play.Load(save);
		int changes = 0, ups = 0, coins = PlayerItems.itemCount(PlayerItems.coinName);
		Player.ExperienceChangeEvent += () => changes++;
		Player.LevelUpEvent += () => ups++;
		Assert.Equal(1, Player.instance.level);

		// One point short of level 2: the experience event fires, the level-up event does not, and
		// no window shows.
		Player.AddExperience(Threshold(2) - Player.instance.experience - 1);
		Assert.Equal((1, 1, 0), (Player.instance.level, changes, ups));
		Assert.False(GUID.instance.LevelUpWindow.visible);

		Player.AddExperience(1);
		// Ten frames are run before the window and the coin bonus are checked.
		Scene.Frames(10);
		Assert.Equal((2, 2, 1), (Player.instance.level, changes, ups));
		Assert.True(GUID.instance.LevelUpWindow.visible);
		// The coin count must rise by exactly the coin entries of level 2's bonus.
		int bonus = PlayerExperience.getBonus(2).Where(b => b.typeName == PlayerItems.coinName).Sum(b => b.count);
		Assert.Equal(coins + bonus, PlayerItems.itemCount(PlayerItems.coinName));

		// Experience within the same level fires only the change event, so the counts go to (2, 3,
		// 1).
		Player.AddExperience(1);
		Assert.Equal((2, 3, 1), (Player.instance.level, changes, ups));
	}

	[Fact]
	public void ClockFollowsSimulatedTimeAndTextsTakeTheirParameters()
	{
		Play.Load(save);
		long t = Clocks.time;
		Scene.Advance(120);
		// The range allows one second either way around the 120 simulated seconds.
		Assert.InRange(Clocks.time - t, 119, 121);
		// 120 seconds of simulated time are reported as 2 total minutes.
		Assert.Equal("Total Minutes=2|", NerdFlurry.totalTime());
		// 3725 s is 1 h, 2 min and 5 s; minutes and seconds are padded to two digits.
		Assert.Equal("1:02:05", Clocks.secToStr(3725));
		// An unknown key comes back as itself.
		Assert.Equal("NO_SUCH_TEXT", Language.GetValue("NO_SUCH_TEXT"));
		string lev = Language.GetValue("LEV", "7");
		Assert.Contains("7", lev);
		// The "%1" placeholder is replaced by the argument "7".
		Assert.DoesNotContain("%1", lev);
	}

	[Fact]
	public void ServerGivesTheProfilePathGiftsAndTheProfile()
	{
		string fresh = save + "-new";
		// false starts the server with an empty data folder, so only the files this test writes
		// exist.
		var server = new Server(false);
		string data = server.Data;
		try
		{
			// two profiles of an offline game: at level 2 zipped, at level 3 part by part
			Play.Load(save);
			Player.AddExperience(Threshold(2));
			Profile.instance.saveNow(true, false, "test");
			// p2 holds each key's saved text at level 2, as zip entries named "user_<key>.txt".
			using (ZipArchive zip = ZipFile.Open(Path.Combine(Directory.CreateDirectory(Path.Combine(data, "profiles")).FullName, "p2.zip"), ZipArchiveMode.Create))
				foreach (string k in Profile.keys)
					using (var w = new StreamWriter(zip.CreateEntry("user_" + k + ".txt").Open()))
						w.Write(PlayerPrefs.GetString(k));
			// Adding the difference brings the total experience exactly to Threshold(3).
			Player.AddExperience(Threshold(3) - Player.instance.experience);
			PlayerItems.AddItem("wheat", 5);
			Profile.instance.saveNow(true, false, "test");
			string items = PlayerItems.Serialize();
			string dir = Directory.CreateDirectory(Path.Combine(data, "profiles", "p3")).FullName;
			foreach (string k in Profile.keys)
				File.WriteAllText(Path.Combine(dir, "user_" + k + ".txt"), PlayerPrefs.GetString(k));
			Directory.CreateDirectory(Path.Combine(data, "gifts"));
			// One gift entry, with 1002 and wheat:3, is placed in the file named 1001.
			File.WriteAllText(Path.Combine(data, "gifts", "1001.txt"), "[[\"1002\",\"wheat:3\"]]");

			// a new player online
			Play.Load(fresh, server.Url);
			Assert.Equal(1, Player.instance.level);
			NetworkProfile np = NetworkProfile.instance;
			// "x" is a marker that lets the wait see when the lookup has finished. An unknown
			// profile ends as "" without a loading error.
			NetworkProfile.profURI = "x";
			np.StartCoroutine(np.loadProfileURI("nobody", false));
			Until(() => NetworkProfile.profURI != "x");
			Assert.Equal("", NetworkProfile.profURI);
			Assert.False(Game.ErrorWhileLoading);
			np.StartCoroutine(np.loadProfileURI("p3", false));
			Until(() => NetworkProfile.profURI != "");
			Assert.EndsWith("/profiles/p3/", NetworkProfile.profURI);

			// the gifts waiting on the server are handed out once and saved
			WrapperBase.instance.login();
			Gifts.instance.checkGifts();
			Until(() => Gifts.instance.gottenGifts.Count > 0);
			// The second check is followed by a wait that is never satisfied, so it has run its
			// course before the assert shows that the gift was still handed out only once.
			Gifts.instance.checkGifts();
			Until(() => false);
			Assert.Equal("wheat", Assert.Single(Gifts.instance.gottenGifts).name);
			Assert.Contains("wheat", PlayerPrefs.GetString("gift"));

			// a zipped profile, then a restore part by part
			np.StartCoroutine(np.loadProfileURI("p2", false));
			// p2 is served zipped, so its address ends in ".zip". Its experience must equal
			// Threshold(2), because it was saved from a fresh player right after that addition.
			Until(() => NetworkProfile.profURI.EndsWith(".zip"));
			zipLoader z = new zipLoader();
			np.StartCoroutine(z.load(NetworkProfile.profURI, "p2"));
			Until(() => z.doneNorm);
			Assert.Equal(Threshold(2), (int)new JSONObject(z.loaded["profile"]).GetField("experience").n);
			// Restoring p3 must bring back level 3, the items serialized at 205, and MyFarm true.
			np.StartCoroutine(np.doloadMyProfile(null, "p3"));
			Until(() => Player.instance.level == 3);
			Assert.Equal(3, Player.instance.level);
			Assert.Equal(items, PlayerItems.Serialize());
			Assert.True(Profile.MyFarm);

			// the same farm restored again: its fruit hang on the new trees, not on the old ones that go
			var fruit = new JSONObject(File.ReadAllText(Path.Combine(dir, "user_entities.txt"))).list.Where(e => e.HasField("PARENT_ID")).Select(e => e.GetField("ID").str);
			Assert.NotEmpty(fruit);
			// The flag is cleared so that the wait below sees the second restore finish.
			Profile.loaded = false;
			np.StartCoroutine(np.doloadMyProfile(null, "p3"));
			Until(() => Profile.loaded);
			// Every fruit on the farm after the second restore must have one of the saved IDs.
			Assert.Subset(PlayerEntities.getEnteties().OfType<EntityFruit>().Select(f => f.ID).ToHashSet(), fruit.ToHashSet());
		}
		finally
		{
			// This runs even when an assert fails, so the server process never outlives the test.
			server.Dispose();
		}
	}
}
