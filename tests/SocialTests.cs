/*
 * Each test runs inside Play.NewGame with a save path and drives the screens by object paths
 * through Commands.Run. It then asserts on the game's static state. Play.Restart on the same save
 * checks what persists. Click returns the command's answer, which starts with "clicked" when the
 * click landed.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Play;

// Bank purchases through the billing store, the truck orders on the board, story quests, sign-in.
public class SocialTests
{
	static string Click(GameObject go) => Commands.Run("click " + ClickPath(go));

	static int Rubies()
	{
		return PlayerItems.itemCount(PlayerItems.rubyName);
	}

	[Fact]
	public void BankCreditsOnlyAPaidPurchaseAndOnlyOnce() => Play.NewGame(save =>
	{
		virtualGood good = BankAssets.virtualGoods.First(g => g.page == "ruby");
		// pack is the number of rubies the chosen good grants.
		int pack = good.bonuses.Where(b => b.name == PlayerItems.rubyName).Sum(b => b.count), rubies = Rubies();
		Assert.True(pack > 0);
		// Each purchase opens the ruby page, runs five frames so the items exist, clicks the
		// active item for this good, and then lets three seconds pass.
		Action buy = () =>
		{
			GUID.instance.ShowBank("ruby", true, "test");
			Scene.Frames(5);
			Assert.StartsWith("clicked", Click(GUID.instance.Bank.Items.getItems().First(c => c.gameObject.activeSelf && c.myGood == good).gameObject));
			Scene.Advance(3);
		};

		// the store answers unpaid: nothing is credited, the bank stays open
		buy();
		Assert.Equal(rubies, Rubies());
		Assert.True(GUID.instance.Bank.visible);

		// paid: the pack lands after the game's delay, once, and the bank closes
		BillingStore.PayNext(good.tag);
		buy();
		// The extra five seconds cover the game's delay before crediting.
		Scene.Advance(5);
		Assert.Equal(rubies + pack, Rubies());
		Assert.False(GUID.instance.Bank.gameObject.activeSelf);

		// that payment was for one purchase
		buy();
		Assert.Equal(rubies + pack, Rubies());
	}, true);

	[Fact]
	public void CancelledOrderIsReplacedAndOrdersSurviveARestart() => Play.NewGame(save =>
	{
		GUID.instance.OpenBoard();
		Scene.Frames(10);
		QuestType shown = ReqItemsContainer.instance.myQuest;
		Assert.Contains(shown, Quests.quests);
		Assert.Equal(Quests.maxQuests, Quests.quests.Count);

		// The cancelled order leaves the list, a replacement keeps it at maxQuests, and the board
		// stays open.
		Assert.StartsWith("clicked", Commands.Run("click GUID/Board/Order/CancelButton"));
		Assert.DoesNotContain(shown, Quests.quests);
		Assert.Equal(Quests.maxQuests, Quests.quests.Count);
		Assert.True(GUID.instance.boardObject.visible);
		string orders = Quests.serializedQuests;

		Play.Restart(save);
		// After a restart the serialized orders must be identical.
		Assert.Equal(orders, Quests.serializedQuests);
		Assert.Equal(Quests.maxQuests, Quests.quests.Count);
	}, true);

	[Fact]
	public void TruckTakesAnOrderOnlyWithItsGoodsAndWhenIdle() => Play.NewGame(save =>
	{
		GUID.instance.OpenBoard();
		Scene.Frames(10);
		StickerItem sticker = GUID.instance.boardObject.StickerItems.itemsList.First(s => s.gameObject.activeSelf);
		QuestType q = sticker.myQuest;
		// the player lacks the order's goods
		foreach (QuestItem i in q.requiredItems)
			PlayerItems.RemoveItem(i.itemName, PlayerItems.itemCount(i.itemName));
		Click(sticker.gameObject);
		Assert.Same(q, ReqItemsContainer.instance.myQuest);
		string items = PlayerItems.Serialize();

		// without the goods the not-enough window opens and nothing leaves
		Assert.StartsWith("clicked", Commands.Run("click GUID/Board/Order/OkButton"));
		Assert.True(GUID.instance.naw.gameObject.activeSelf);
		Assert.Equal(items, PlayerItems.Serialize());
		Assert.Contains(q, Quests.quests);
		// The car stays IDLE when the goods are missing.
		Assert.Equal(carStateEnum.IDLE, GUID.instance.Car.carState);
		Control.instance.closeAllInterfaces();
		Scene.Frames(30);

		// with them (one more than asked: no last-seed question) the truck leaves with the goods
		foreach (QuestItem i in q.requiredItems)
			PlayerItems.AddItem(i.itemName, i.count + 1);
		// left holds each count minus what the order asks, which is what must remain after the
		// truck leaves.
		int[] left = q.requiredItems.Select(i => PlayerItems.itemCount(i.itemName) - i.count).ToArray();
		GUID.instance.OpenBoard();
		Scene.Frames(10);
		Click(GUID.instance.boardObject.StickerItems.itemsList.First(s => s.myQuest == q).gameObject);
		ClickAndWait("GUID/Board/Order/OkButton");
		Assert.NotEqual(carStateEnum.IDLE, GUID.instance.Car.carState);
		Assert.Equal(left, q.requiredItems.Select(i => PlayerItems.itemCount(i.itemName)));
		Assert.DoesNotContain(q, Quests.quests);
		Assert.Equal(Quests.maxQuests, Quests.quests.Count);
		Assert.False(GUID.instance.boardObject.gameObject.activeSelf);

		// a busy truck takes nothing more
		string orders = Quests.serializedQuests;
		items = PlayerItems.Serialize();
		GUID.instance.OpenBoard();
		Scene.Frames(10);
		ClickAndWait("GUID/Board/Order/OkButton");
		Assert.Equal(orders, Quests.serializedQuests);
		Assert.Equal(items, PlayerItems.Serialize());
		Assert.False(GUID.instance.boardObject.gameObject.activeSelf);
	}, true);

	[Fact]
	public void StoryQuestOpensTheNextOnlyWhenClaimed() => Play.NewGame(save =>
	{
		// Exactly one story quest of type NONE is active at the start, and next is the quest whose
		// after names it.
		StoryQuest first = StoryList.instance.getActiveQuests(StoryQuestType.NONE).Single();
		StoryQuest next = StoryList.instance.quests.First(q => q.after == first.name);
		// The first quest is already done at the start, so it can be claimed at once; next is not.
		Assert.True(first.checkDone());
		Assert.False(next.checkDone());
		int exp = Player.instance.experience;
		// pay sums only the experience entries of the reward.
		int pay = first.reward.Where(r => r.typeName == PlayerItems.ExperienceName).Sum(r => r.count);

		// the strip's face opens the window; a tap on it claims a finished quest
		Assert.StartsWith("clicked", Commands.Run("click GUID/HUD/Left/Quests/QuestFace(Clone)"));
		Assert.Same(first, GUID.instance.storyWind.quest);
		Commands.Run("click GUID/Story");
		Assert.True(first.done);
		Assert.Equal(exp + pay, Player.instance.experience);
		Assert.Equal(new[] { next }, StoryList.instance.getActiveQuests(StoryQuestType.NONE));
		// The claimed experience may raise the level; that window is closed before the next click.
		if (GUID.instance.LevelUpWindow.visible)
			Commands.Run("click GUID/LevelUp/Close");

		// an unfinished one is not claimed: the quest after it stays hidden
		Assert.StartsWith("clicked", Commands.Run("click GUID/HUD/Left/Quests/QuestFace(Clone)"));
		Assert.Same(next, GUID.instance.storyWind.quest);
		Commands.Run("click GUID/Story");
		Assert.False(next.done);
		Assert.Equal(new[] { next }, StoryList.instance.getActiveQuests(StoryQuestType.NONE));

		Play.Restart(save);
		// Names are compared after the restart, not the quest objects themselves.
		Assert.Equal(new[] { next.name }, StoryList.instance.getActiveQuests(StoryQuestType.NONE).Select(q => q.name));
	}, true);

	[Fact]
	public void SignInQuestPaysOnceAndTheAccountSurvivesARestart() => Play.NewGame(save =>
	{
		int rubies = Rubies();
		// Signing in links the account to SocialNetwork.user, loads friends whose ids all come
		// from SocialNetwork.friends(), and pays questReward rubies once.
		Friends.instance.FBButtonPressed((int)FBQuestStage.LOGIN);
		Assert.Equal(SocialNetwork.user.id, WrapperBase.myAcc?.FBid);
		var ids = SocialNetwork.friends().Select(u => u.id).ToHashSet();
		Assert.NotEmpty(ids);
		Assert.Subset(Friends.instance.friends.Keys.ToHashSet(), ids);
		Assert.Equal(rubies + Friends.instance.questReward, Rubies());
		Friends.instance.FBButtonPressed((int)FBQuestStage.LOGIN);
		Assert.Equal(rubies + Friends.instance.questReward, Rubies());

		// After the restart the link, the friends and the LOGIN stage must all still hold.
		Play.Restart(save);
		Assert.Equal(SocialNetwork.user?.id, WrapperBase.myAcc?.FBid);
		Assert.Subset(Friends.instance.friends.Keys.ToHashSet(), ids);
		Assert.Equal((int)FBQuestStage.LOGIN, Friends.questStage);
	}, true);
}
