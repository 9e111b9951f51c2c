using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Play;

// The coin and ruby panel with the fly-out, the experience bar, the level-up, daily-bonus, rate and
// not-enough windows, and the pause and resume that offer the bonus.
public class HudTests
{
	const string Cell = "GUID/SeedMenu/ItemContainer/SeedCell";
	// online, with no server behind it: the requests fail at once
	const string NoServer = "http://127.0.0.1:9/";

	static int Coins() => PlayerItems.itemCount(PlayerItems.coinName);
	static string Bed() => PlayerEntities.getEnteties("gardenbed")[0].ID;
	static string Yesterday() => DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");

	// the icons flying to the HUD, with their "+N"
	static string[] Drops() => GUID.instance.DropContainer.GetComponentsInChildren<DropSprite>()
		.Select(d => d.GetComponent<UISprite>().spriteName + " " + d.GetComponentInChildren<UILabel>().text).ToArray();

	static void ToLevel(int level, bool close = true)
	{
		Player.AddExperience(PlayerExperience.instance.types[level - 1].experience - Player.instance.experience);
		if (close)
			ClickAndWait("GUID/LevelUp/Close");
	}

	static void Sow(string bed)
	{
		Commands.Run("tap " + bed);
		Commands.Run("dropon " + Cell + " " + bed);
	}

	static void Harvest(string bed)
	{
		Sow(bed);
		Commands.Run("wait 62");
		Sow(bed);
	}

	// The panel shows after a restart and follows the items; a harvest flies its drops out with "+N"
	[Fact]
	public void PanelShowsCoinsAfterARestartAndAHarvestFliesOut() => Play.NewGame(save =>
	{
		Play.Restart(save);
		Assert.Equal(Coins().ToString(), Text("GUID/HUD/Left/Money/Coins"));
		Assert.Equal(PlayerItems.itemCount(PlayerItems.rubyName).ToString(), Text("GUID/HUD/Left/Money/Rubies"));
		// one short of level 2: the harvest's experience brings the level's coins
		Player.AddExperience(PlayerExperience.instance.types[1].experience - 1);
		int coins = Coins();
		Harvest(Bed());
		var drops = Drops();
		Assert.Contains("wheat +2", drops);
		Assert.Contains("experience +1", drops);
		Assert.True(Coins() > coins);
		Assert.Equal(Coins().ToString(), Text("GUID/HUD/Left/Money/Coins"));
		Commands.Run("wait 2");
		Assert.Empty(Drops());
	}, true);

	// The fill grows with the level's progress and starts again at a new level
	[Fact]
	public void ExperienceBarFillsWithTheLevelsProgress() => Play.NewGame(save =>
	{
		ExpBar bar = GUID.instance.GetComponentInChildren<ExpBar>();
		Harvest(Bed());
		Assert.Equal("1 / 10", Text("GUID/HUD/Left/Experience/Label"));
		Assert.True(bar.Fill.enabled);
		float tenth = bar.Fill.transform.localScale.x;
		Player.AddExperience(4);
		Assert.InRange(tenth, 1, bar.Fill.transform.localScale.x - 1);
		Assert.Equal((bar.FillMinWidth + bar.FillMaxWitdh) / 2, bar.Fill.transform.localScale.x, 3);
		ToLevel(2);
		Assert.Equal("2", Text("GUID/HUD/Left/Experience/Level"));
		Assert.Equal("0 / 20", Text("GUID/HUD/Left/Experience/Label"));
		Assert.False(bar.Fill.enabled);
	}, true);

	// The window pays the level's coins once, shows a cell for each new thing and no blank one, and closes
	[Fact]
	public void LevelUpPaysItsBonusListsTheNewThingsAndCloses() => Play.NewGame(save =>
	{
		int coins = Coins(), bonus = PlayerExperience.getBonus(2).Single(b => b.typeName == PlayerItems.coinName).count;
		ToLevel(2, false);
		Assert.True(Shown("GUID/LevelUp"));
		Assert.Equal("Level 2", Text("GUID/LevelUp/Level"));
		Assert.Equal("+" + bonus, Text("GUID/LevelUp/Coins"));
		LUItem[] cells = Scene.Find("GUID/LevelUp/Items").GetComponentsInChildren<LUItem>();
		var news = ShopTable.nowAvail(2).Keys.Concat(Entities.getNewProduction(2));
		Assert.Equal(news.OrderBy(n => n), cells.Select(c => c.sprite.spriteName).OrderBy(n => n));
		Assert.Equal(cells.Length, Scene.Find("GUID/LevelUp/Items/Part1").transform.childCount + Scene.Find("GUID/LevelUp/Items/Part2").transform.childCount);
		ClickAndWait("GUID/LevelUp/Close");
		Assert.False(Shown("GUID/LevelUp"));
		Assert.True(Control.enableControl);
		Assert.Equal(coins + bonus, Coins());

		// with the beds' rows written level first, level 5 still counts the four more beds it allows
		string[] beds = { "level:1-4;count:0-7", "level:5-;count:0-11" };
		for (int i = 0, k = 0; i < ShopTable.types.Length; i++)
			if (ShopTable.types[i].name == "gardenbed")
			{
				ShopTable.types[i] = new ShopType { name = "gardenbed", page = "FARM", price = "coin:20" };
				ShopTable.types[i].init(beds[k++]);
			}
		ToLevel(5, false);
		LUItem bed = Scene.Find("GUID/LevelUp/Items").GetComponentsInChildren<LUItem>().Single(c => c.sprite.spriteName == "gardenbed");
		Assert.Equal("+4", bed.info.text);
	}, true);

	// From level 4 the bonus of the streak's day is paid once a day, though a resume queued it
	// again; the day after, the next day's
	[Fact]
	public void DailyBonusPaysTheStreaksRewardOnceADay() => Play.NewGame(save =>
	{
		ToLevel(4);
		Play.Restart(save);
		DailyBonus window = GUID.instance.bonusWindow;
		Assert.True(window.Visible);
		Assert.Equal(window.rewards[0].count.ToString(), Text("GUID/DailyBonus/Bonus/Count"));
		Assert.True(Shown("GUID/DailyBonus/Days/Day1/Ok"));
		Assert.False(Shown("GUID/DailyBonus/Days/Day2/Ok"));
		Commands.Run("pause");
		Commands.Run("resume");
		int coins = Coins() + window.rewards[0].count + Friends.instance.countReal();
		Commands.Run("click GUID/DailyBonus/Get");
		Commands.Run("wait 3");
		Assert.False(window.Visible);
		Assert.Equal(coins, Coins());

		Player.lastBonusDay = Yesterday();
		Play.Restart(save);
		window = GUID.instance.bonusWindow;
		Assert.Equal(window.rewards[1].count.ToString(), Text("GUID/DailyBonus/Bonus/Count"));
		Assert.True(Shown("GUID/DailyBonus/Days/Day2/Ok"));
		coins = Coins() + window.rewards[1].count + Friends.instance.countReal();
		Commands.Run("click GUID/DailyBonus/Get");
		Assert.Equal(coins, Coins());
		Play.Restart(save);
		Assert.False(GUID.instance.bonusWindow.Visible);
	}, true);

	// After the bonus an online player above level 4 is asked to rate: Later closes it, Rate opens the store
	// page and is not asked again
	[Fact]
	public void RatePromptOpensTheStoreOrWaits() => Play.NewGame(save =>
	{
		ToLevel(5);
		for (int day = 0; day < 3; day++)
		{
			Player.lastBonusDay = Yesterday();
			Commands.Run("quit");
			Play.Load(save, NoServer);
			Commands.Run("click GUID/DailyBonus/Get");
			Assert.Equal(day < 2, Shown("GUID/Rate"));
			if (day == 0)
			{
				Assert.Equal("Do you like the game? Please rate it.", Text("GUID/Rate/Text"));
				Commands.Run("click GUID/Rate/CloseButton");
				Assert.True(Player.needLike);
			}
			else if (day == 1)
			{
				TextWriter console = Console.Out;
				var printed = new StringWriter();
				Console.SetOut(printed);
				try
				{
					Commands.Run("click GUID/Rate/OkButton");
				}
				finally
				{
					Console.SetOut(console);
				}
				Assert.Contains("OpenURL: " + Player.instance.rateURL, printed.ToString());
			}
			Assert.False(Shown("GUID/Rate"));
			Assert.True(Control.enableControl);
		}
	}, true);

	// The window holds the screen and closes without paying; with too few rubies the buy button opens the bank
	[Fact]
	public void NotEnoughClosesAndTooFewRubiesOpenTheBank() => Play.NewGame(save =>
	{
		string bed = Bed();
		PlayerItems.RemoveItem("wheat", PlayerItems.itemCount("wheat"), null, "test");
		int rubies = PlayerItems.itemCount(PlayerItems.rubyName);
		Sow(bed);
		Assert.True(Shown("GUID/NotEnough"));
		Assert.Equal(Language.GetValue("RUBY_SEEDS"), Text("GUID/NotEnough/Comment"));
		NAItem row = GUID.instance.naw.NAItems.getItems().Single();
		Assert.Equal(("wheat", "1"), (row.sprite.spriteName, row.label.text));
		// the HUD behind the window takes no press, and Back does not quit
		Assert.StartsWith("missed", Commands.Run("click GUID/HUD/Left/RubyBank"));
		Assert.Equal("escape", Commands.Run("key escape"));
		ClickAndWait("GUID/NotEnough/Close");
		Assert.False(Shown("GUID/NotEnough"));
		Assert.True(Control.enableControl);
		Assert.Equal(rubies, PlayerItems.itemCount(PlayerItems.rubyName));

		PlayerItems.RemoveItem(PlayerItems.rubyName, rubies, null, "test");
		Sow(bed);
		ClickAndWait("GUID/NotEnough/buyButton");
		Assert.False(Shown("GUID/NotEnough"));
		Assert.True(GUID.instance.Bank.visible);
		Assert.Equal(PlaintState.EMPTY, PlayerEntities.getEnteties().First(e => e.ID == bed).ActionState());
	}, true);

	// The pause saves the farm, the resume offers the daily bonus and the field works again after it; quit
	// saves too
	[Fact]
	public void PauseSavesAndResumeOffersTheBonus() => Play.NewGame(save =>
	{
		ToLevel(4);
		string bed = Bed();
		Sow(bed);
		Commands.Run("pause");
		Commands.Run("resume");
		Assert.True(GUID.instance.bonusWindow.Visible);
		Assert.False(Control.enableControl);
		Commands.Run("click GUID/DailyBonus/Get");
		Assert.True(Control.enableControl);
		int coins = Coins();
		// killed in the background: the pause kept it all
		Commands.Run("pause");
		Play.Load(save);
		Assert.Equal(coins, Coins());
		Assert.Equal(PlaintState.GROW, PlayerEntities.getEnteties().First(e => e.ID == bed).ActionState());
		Assert.False(GUID.instance.bonusWindow.Visible);
		PlayerItems.AddItem("wheat", 5);
		int wheat = PlayerItems.itemCount("wheat");
		Play.Restart(save);
		Assert.Equal(wheat, PlayerItems.itemCount("wheat"));
		Assert.False(GUID.instance.bonusWindow.Visible);
	}, true);
}
