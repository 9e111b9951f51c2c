using System.Linq;
using Example;
using UnityEngine;
using Xunit;

// The story window, Google Play achievements, the sound settings, the entities' pictures leaving and
// entering the view.
public class ProgressTests
{
	const string Face = "GUID/HUD/Left/Quests/QuestFace(Clone)";

	// Sows the first bed with wheat, lets it ripen and harvests it, through the seed menu.
	static void HarvestWheat()
	{
		string bed = PlayerEntities.getEnteties("gardenbed")[0].ID, cell = "GUID/SeedMenu/ItemContainer/SeedCell";
		for (int i = 0; i < 2 && Scene.Find(cell)?.activeInHierarchy != true; i++)
			Commands.Run("tap " + bed);
		Commands.Run("dropon " + cell + " " + bed);
		Commands.Run("wait 70");
		Commands.Run("tap " + bed);
		Assert.StartsWith("dropped", Commands.Run("dropon " + cell + " " + bed));
	}

	// The strip's face opens the story window; the claim pays and brings the next face.
	[Fact]
	public void StoryWindowShowsTheQuestAndTheClaimBringsTheNextFace() => Play.NewGame(save =>
	{
		StoryQuest first = StoryList.instance.getActiveQuests(StoryQuestType.NONE).Single();
		StoryQuest next = StoryList.instance.quests.Single(q => q.after == first.name);
		// in the tutorial the face does not open the window
		Commands.Run("click " + Face);
		Assert.False(GUID.instance.storyWind.visible);
		Traning.Stop();
		Scene.Frames(30);
		Control.Enable();

		Commands.Run("click " + Face);
		string shown = Commands.Run("show GUID/Story");
		Assert.Contains("Title \"Granny\"", shown);
		Assert.Contains("Text \"Dear, plant a few more garden beds.\"", shown);
		Assert.Contains("Task \"Garden bed 4 / 4\"", shown);
		Assert.Contains("Reward \"+50 Coins +10 Experience \"", shown);
		Assert.Contains("Face [granny]", shown);

		int coins = PlayerItems.itemCount(PlayerItems.coinName), exp = Player.instance.experience;
		Commands.Run("click GUID/Story");
		Assert.False(GUID.instance.storyWind.visible);
		Assert.Equal(exp + 10, Player.instance.experience);
		Assert.True(PlayerItems.itemCount(PlayerItems.coinName) >= coins + 50);
		Commands.Run("click GUID/LevelUp/Close");
		Commands.Run("wait 2");
		Assert.Same(next, GUID.instance.facedQList.getItems().Single().quest);
		Assert.Contains("Done [stiker_new]\n    Face [" + next.questgiver + "_small]", Commands.Run("show GUID/HUD/Left/Quests"));
	});

	// Once signed in, collecting and levelling count towards the achievements.
	[Fact]
	public void SignInFromTheHudCountsCollectingAndLevellingAndIsRemembered() => Play.NewGame(save =>
	{
		NerdGPG gpg = NerdGPG.Instance();
		GPGAchievement wheat = gpg.published.Single(a => a.id == "ach_wheat"), level = gpg.published.Single(a => a.id == "ach_level");
		int wheatSteps = wheat.currentSteps;
		// collected before signing in: not counted
		HarvestWheat();
		Commands.Run("wait 8");
		Assert.Equal(wheatSteps, wheat.currentSteps);

		Commands.Run("click GUID/HUD/Left/AchievesButton");
		Assert.True(Achives.Connected);
		// signed in, the same button shows the achievements
		var log = new System.Collections.Generic.List<string>();
		Debug.logged += log.Add;
		Commands.Run("click GUID/HUD/Left/AchievesButton");
		Debug.logged -= log.Add;
		Assert.Contains("GPG: achievements shown", log);
		// the story quest's experience brings level 2
		Commands.Run("click " + Face);
		Commands.Run("click GUID/Story");
		Commands.Run("click GUID/LevelUp/Close");
		Commands.Run("wait 8");
		Assert.Equal(2, Player.instance.level);
		Assert.True(level.completed);
		HarvestWheat();
		Commands.Run("wait 8");
		Assert.InRange(wheat.currentSteps, wheatSteps + 1, wheat.totalSteps);

		Play.Restart(save);
		Assert.True(Achives.Connected);
	}, true);

	// The settings turn music and sound off, and a restart keeps them.
	[Fact]
	public void SettingsFromTheHudTurnMusicAndSoundOffAndARestartKeepsThem() => Play.NewGame(save =>
	{
		SoundControl sound = SoundControl.instance;
		Assert.True(sound.audio.isPlaying);
		Commands.Run("click GUID/HUD/Left/SettingsButton");
		Assert.True(GUID.instance.settingsWindow.visible);

		Commands.Run("click GUID/Settings/Music");
		Assert.False(sound.enableMusic);
		Assert.False(sound.audio.isPlaying);
		// a second click on sound takes the first one back
		Commands.Run("click GUID/Settings/Sound");
		Commands.Run("click GUID/Settings/Sound");
		Assert.True(sound.enableSounds);
		Commands.Run("click GUID/Settings/Sound");
		Assert.False(sound.enableSounds);
		Commands.Run("click GUID/Settings/Close");
		Assert.False(GUID.instance.settingsWindow.visible);
		Assert.True(Control.enableControl);

		Play.Restart(save);
		Assert.False(SoundControl.instance.enableMusic);
		Assert.False(SoundControl.instance.enableSounds);
		Assert.False(SoundControl.instance.audio.isPlaying);
		Commands.Run("click GUID/HUD/Left/SettingsButton");
		Assert.False(GUID.instance.settingsWindow.musicBox.isChecked);
	}, true);

	[Fact]
	public void PanningAwayHidesThePicturesAndBackShowsThem() => Play.NewGame(save =>
	{
		EntityBase bed = PlayerEntities.getEnteties("gardenbed")[0];
		// a short pan keeps it in view
		IsoCameraMove.moveBy(Screen.width / 4, 0);
		Scene.Frames(2);
		Assert.True(bed.texturedObject.activeSelf);
		IsoCameraMove.moveBy(Screen.width * 2, 0);
		Scene.Frames(2);
		Assert.False(bed.texturedObject.activeSelf);
		IsoCameraMove.moveBy(-Screen.width * 2 - Screen.width / 4, 0);
		Scene.Frames(2);
		Assert.True(bed.texturedObject.activeSelf);
	}, true);

	// The apples grown since the load, and a bench bought and placed, come back into view as well.
	[Fact]
	public void GrownAndBoughtEntitiesComeBackIntoView() => Play.NewGame(save =>
	{
		void PanAwayAndBack(EntityBase e)
		{
			Commands.Run("pan 1500 0");
			Assert.False(e.texturedObject.activeSelf);
			Commands.Run("pan -1500 0");
			Assert.True(e.texturedObject.activeSelf);
		}
		PanAwayAndBack(PlayerEntities.getEnteties("apple")[0]);
		Commands.Run("click GUID/HUD/Right/ShopPanel/ShopButton");
		Commands.Run("click GUID/Shop/DECOR");
		Commands.Run("drag GUID/Shop/ShopItem(Clone) -300 0");
		Commands.Run("pan -72 -250");
		PanAwayAndBack(PlayerEntities.getEnteties("bench")[1]);
	}, true);
}
