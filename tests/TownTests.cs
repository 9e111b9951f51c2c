using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

// Issue 16: the town's mob quests, wharf and ship, tourists, truck board, truck upgrade and trade shop (J35-J40),
// played through the example.
public class TownTests
{
	static bool Shown(string path) => Scene.Find(path).activeInHierarchy;

	static string Text(string path) => Scene.Find(path).GetComponent<UILabel>().text;

	// a player who has come to the level, its level-up window closed
	static void Reach(int level)
	{
		Player.AddExperience(PlayerExperience.instance.types[level - 1].experience - Player.instance.experience);
		Scene.Frames(10);
		Commands.Run("click GUID/LevelUp/Close");
		Player.lastBonusDay = DateTime.Now.ToString("yyyy-MM-dd");
	}

	static void SetCount(string item, int count)
	{
		PlayerItems.RemoveItem(item, PlayerItems.itemCount(item), null, "test");
		PlayerItems.AddItem(item, count, null, false, false);
	}

	// the NotEnough window's buy button (its scene parts are the NotEnough issue's)
	static void BuyInNotEnough() => Commands.Run("click " + Scene.PathOf(GUID.instance.naw.buyButton.gameObject));

	// J35: after the level-up the granny walks in; a tap shows her request, Back and Wait close it; with too few goods
	// Sell opens NotEnough, whose purchase completes the trade for coins and XP; No sends the teacher away.
	[Fact]
	public void MobQuestTradesThroughNotEnoughAndNoSendsTheMobAway()
	{
		Play.NewGame(save =>
		{
			Reach(2);
			EntityMOB granny = Mobs.getMob("granny");
			Assert.True(granny.gameObject.activeSelf);
			Scene.Advance(10);
			Assert.Equal("wait", granny.currentState.name);
			ItemPrice want = granny.currentState.requiredItems[0];
			int pay = granny.currentState.dropItems[0].maxCount;

			Commands.Run("tap granny");
			Assert.True(Shown("GUID/MobQuest"));
			Assert.Equal(("Granny", want.typeName, want.count + " /"), (Text("GUID/MobQuest/Name"), Scene.Find("GUID/MobQuest/Good").GetComponent<UISprite>().spriteName, Text("GUID/MobQuest/ReqCount")));
			Assert.Equal(pay.ToString(), Text("GUID/MobQuest/Reward"));
			Assert.True(Shown("GUID/MobQuest/NoButton"));
			Assert.False(Shown("GUID/MobQuest/Timer"));
			Assert.Equal("escape", Commands.Run("key escape"));
			Assert.False(Shown("GUID/MobQuest"));
			Commands.Run("tap granny");
			Commands.Run("click GUID/MobQuest/WaitButton");
			Assert.False(Shown("GUID/MobQuest"));
			Assert.Equal("wait", granny.currentState.name);

			// one short of the request
			SetCount(want.typeName, want.count - 1);
			PlayerItems.AddItem(PlayerItems.rubyName, 20, null, false, false);
			int coins = PlayerItems.itemCount(PlayerItems.coinName), exp = Player.instance.experience;
			Commands.Run("tap granny");
			Commands.Run("click GUID/MobQuest/SellButton");
			Assert.True(Shown("GUID/NotEnough"));
			Assert.Equal(coins, PlayerItems.itemCount(PlayerItems.coinName));
			BuyInNotEnough();
			Assert.False(Shown("GUID/NotEnough"));
			Assert.Equal(0, PlayerItems.itemCount(want.typeName));
			Assert.Equal(coins + pay, PlayerItems.itemCount(PlayerItems.coinName));
			Assert.True(Player.instance.experience > exp);
			Assert.Equal("back", granny.currentState.name);

			Reach(3);
			EntityMOB teacher = Mobs.getMob("teacher");
			Scene.Advance(10);
			Assert.Equal("wait", teacher.currentState.name);
			Commands.Run("tap teacher");
			Commands.Run("click GUID/MobQuest/NoButton");
			Assert.False(Shown("GUID/MobQuest"));
			Assert.Equal("back", teacher.currentState.name);
			Assert.True(Control.enableControl);
		}, true);
	}
}
