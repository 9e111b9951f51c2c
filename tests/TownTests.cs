using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Play;

// The town's mob quests, wharf and ship, tourists, truck board, truck upgrade and trade shop, played through the
// example.
public class TownTests
{
	static string Sprite(string path) => Scene.Find(path).GetComponent<UISprite>().spriteName;

	// the NotEnough window's buy button
	static void BuyInNotEnough() => ClickAndWait(Scene.PathOf(GUID.instance.naw.buyButton.gameObject));

	// after the level-up the granny walks in; a tap shows her request, Back and Wait close it; with too few
	// goods Sell opens NotEnough, whose purchase completes the trade for coins and XP; No sends the teacher away.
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
			Assert.Equal(want.typeName, Sprite("Mobs/granny/Need"));

			Commands.Run("tap granny");
			Assert.True(Shown("GUID/MobQuest"));
			Assert.Equal(("Granny", want.typeName, want.count + " /"), (Text("GUID/MobQuest/Name"), Sprite("GUID/MobQuest/Good"), Text("GUID/MobQuest/ReqCount")));
			Assert.Equal(pay.ToString(), Text("GUID/MobQuest/Reward"));
			Assert.True(Shown("GUID/MobQuest/NoButton"));
			Assert.False(Shown("GUID/MobQuest/Timer"));
			Assert.Equal("escape", Commands.Run("key escape"));
			Scene.Advance(1);
			Assert.False(Shown("GUID/MobQuest"));
			Commands.Run("tap granny");
			ClickAndWait("GUID/MobQuest/WaitButton");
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
			ClickAndWait("GUID/MobQuest/NoButton");
			Assert.False(Shown("GUID/MobQuest"));
			Assert.Equal("back", teacher.currentState.name);
			Assert.True(Control.enableControl);
		}, true);
	}

	static EntityWharf Wharf => EntityWharf.instance;

	static ShipController.ShipState Ship => ShipController.Instance.GetShipState();

	// level 11 starts the ship's cycle; a boost with too few rubies brings nothing but the bank, after
	// a timer bar has been shown a paid one brings the ship at once; it docks with a notice; a restart keeps the
	// phase, waiting, docked or as it sails off; it leaves after its stay and comes back after its time.
	[Fact]
	public void ShipComesOnLevelElevenBoostsOnlyWhenPaidAndKeepsItsPhase()
	{
		Play.NewGame(save =>
		{
			Reach(11);
			// still waiting after a restart
			Play.Restart(save);
			Commands.Run("tap wharf");
			Assert.True(Shown("GUID/Wharf"));
			Assert.Equal("Arrives in", Text("GUID/Wharf/TimeName"));
			Assert.Equal("12", Text("GUID/Wharf/BoostButton/Cost"));
			SetCount(PlayerItems.rubyName, 5);
			Commands.Run("click GUID/Wharf/BoostButton");
			Scene.Advance(1);
			Assert.False(Shown("GUID/Wharf"));
			Assert.True(GUID.instance.Bank.visible);
			Assert.Equal(5, PlayerItems.itemCount(PlayerItems.rubyName));
			Control.instance.closeAllInterfaces();

			// a timer bar shown and closed before
			Commands.Run("tap " + PlayerEntities.getEnteties("apple")[0].ID);
			Assert.True(Shown("GUID/TimerBar"));
			Control.instance.closeAllInterfaces();
			SetCount(PlayerItems.rubyName, 20);
			Commands.Run("tap wharf");
			Commands.Run("click GUID/Wharf/BoostButton");
			Assert.Equal(8, PlayerItems.itemCount(PlayerItems.rubyName));
			Assert.Equal(ShipController.ShipState.ARRIVING, Ship);
			Scene.Advance(30);
			Assert.Equal(ShipController.ShipState.STOP, Ship);
			Assert.True(Shown("GUID/Message"));
			Assert.Equal("A ship has arrived at the wharf", Text("GUID/Message/Text"));
			Commands.Run("click GUID/Message/OkButton");
			Assert.False(Shown("GUID/Message"));
			Commands.Run("tap wharf");
			Assert.Equal("Leaves in", Text("GUID/Wharf/TimeName"));
			Assert.False(Shown("GUID/Wharf/BoostButton"));
			Commands.Run("click GUID/Wharf/CloseButton");
			Assert.False(Shown("GUID/Wharf"));

			// docked at once after a restart
			Play.Restart(save);
			Assert.True(Wharf.isTask);
			Assert.Equal(ShipController.ShipState.STOP, Ship);

			// it leaves after its stay; a restart as it sails off keeps it gone
			Scene.Advance(Wharf.currentTimer + 5);
			Assert.False(Wharf.isTask);
			Assert.Equal(ShipController.ShipState.DEPARTURE, Ship);
			Play.Restart(save);
			Scene.Advance(1);
			Assert.False(Wharf.isTask);
			Assert.Equal(ShipController.ShipState.AWAY, Ship);
			Scene.Advance(6 * 3600);
			Assert.True(Wharf.isTask);
		}, true);
	}
	static EntityTourist Tourist(int seat) => Wharf.myTourists[seat];

	// a level-11 player boosts the first ship in; its tourists walk to their seats and wait
	static void ShipWithTourists()
	{
		Reach(11);
		PlayerItems.AddItem(PlayerItems.rubyName, 20, null, false, false);
		Commands.Run("tap wharf");
		Commands.Run("click GUID/Wharf/BoostButton");
		Scene.Advance(20);
		for (int i = 0; i < 20 && Tourist(1).currentState.name != "wait"; i++)
			Scene.Advance(0.5f);
	}

	// a tourist who asks for the player's last seeds hands over only once the last-seed question is confirmed
	[Fact]
	public void TouristTakesTheLastSeedsOnlyWhenConfirmed()
	{
		Play.NewGame(save =>
		{
			ShipWithTourists();
			Commands.Run("click GUID/Message/OkButton");
			Tourist(0).currentState.requiredItems = new[] { new ItemPrice("wheat", 3) };
			SetCount("wheat", 3);
			Commands.Run("tap Sections/Harbour/wharf/Seat0/tourist");
			Commands.Run("click GUID/MobQuest/SellButton");
			Assert.True(Shown("GUID/LastSeed"));
			Commands.Run("click GUID/LastSeed/Cancel");
			Assert.Equal((3, "wait"), (PlayerItems.itemCount("wheat"), Tourist(0).currentState.name));
			Commands.Run("tap Sections/Harbour/wharf/Seat0/tourist");
			Commands.Run("click GUID/MobQuest/SellButton");
			Commands.Run("click GUID/LastSeed/Ok");
			Assert.Equal((0, "back"), (PlayerItems.itemCount("wheat"), Tourist(0).currentState.name));
		}, true);
	}

	// the docked ship's tourists walk to their own seats and show their requests; each is served through the quest
	// window (too few goods first) and leaves; serving both opens the reward, which pays metal and tools, and the ship
	// leaves.
	[Fact]
	public void TouristsAreServedAndTheRewardPays()
	{
		Play.NewGame(save =>
		{
			ShipWithTourists();
			Assert.Equal("wait", Tourist(0).currentState.name);
			Assert.NotEqual(Tourist(0).transform.position, Tourist(1).transform.position);
			string need1 = "Sections/Harbour/wharf/Seat1/tourist/Need";
			Assert.True(Shown(need1));
			Assert.Equal(Tourist(1).currentState.requiredItems[0].typeName, Sprite(need1));
			Commands.Run("click GUID/Message/OkButton");

			int coins = PlayerItems.itemCount(PlayerItems.coinName);
			for (int seat = 0; seat < 2; seat++)
			{
				string tourist = "Sections/Harbour/wharf/Seat" + seat + "/tourist";
				ItemPrice want = Tourist(seat).currentState.requiredItems[0];
				int pay = Tourist(seat).currentState.dropItems[0].maxCount;
				SetCount(want.typeName, want.count - 1);
				Commands.Run("tap " + tourist);
				Assert.Equal(("Tourist", want.typeName), (Text("GUID/MobQuest/Name"), Sprite("GUID/MobQuest/Good")));
				Assert.Equal("Leaves in", Text("GUID/MobQuest/Timer/Name"));
				Assert.False(Shown("GUID/MobQuest/NoButton"));
				if (seat == 0)
				{
					// too few goods: NotEnough, closed unbought
					Commands.Run("click GUID/MobQuest/SellButton");
					Assert.True(Shown("GUID/NotEnough"));
					ClickAndWait("GUID/NotEnough/Close");
					Assert.Equal("wait", Tourist(seat).currentState.name);
					Commands.Run("tap " + tourist);
				}
				SetCount(want.typeName, want.count + 1);
				ClickAndWait("GUID/MobQuest/SellButton");
				Assert.Equal(1, PlayerItems.itemCount(want.typeName));
				Assert.Equal(coins += pay, PlayerItems.itemCount(PlayerItems.coinName));
				Assert.Equal("back", Tourist(seat).currentState.name);
			}
			Assert.True(Shown("GUID/WharfReward"));
			Assert.Equal("The ship's order is done. Here is your reward!", Text("GUID/WharfReward/Text"));
			string[] reward = { "metal", "icon_saw", "icon_pick", "icon_axe", "icon_shovel" };
			int[] before = reward.Select(PlayerItems.itemCount).ToArray();
			Commands.Run("click GUID/WharfReward/OkButton");
			Assert.False(Shown("GUID/WharfReward"));
			Assert.Equal(before.Select(n => n + 1), reward.Select(PlayerItems.itemCount));
			Scene.Advance(10);
			Assert.False(Wharf.isTask);
			Assert.False(Tourist(0).gameObject.activeSelf || Tourist(1).gameObject.activeSelf);
		}, true);
	}
	static string Sticker(int k) => "GUID/Board/StickerItems/Sticker(Clone)[" + k + "]";

	static string Desk(int k) => Scene.Find("Sections/Square/Desk/Job" + k).GetComponent<SpriteRenderer>().sprite.name;

	// the desk shows which orders can go and opens the board, whose stickers show each order's buyer and rewards;
	// a sticker switches the order shown, Cancel replaces it, Close closes the board; with too few goods Send opens
	// NotEnough, whose purchase sends the truck and takes the order off the board; the truck pays after its trip.
	[Fact]
	public void BoardOrderBoughtThroughNotEnoughLeavesTheBoardAndPays()
	{
		Play.NewGame(save =>
		{
			Commands.Run("tap Desk");
			Assert.True(GUID.instance.boardObject.visible);
			for (int k = 0; k < Quests.maxQuests; k++)
			{
				QuestType order = Quests.quests[k];
				Assert.Equal(order.localeBuilding(), Text(Sticker(k) + "/Page/Label"));
				Assert.Equal(order.rewardItems[0].count.ToString(), Text(Sticker(k) + "/Page/Label0"));
				Assert.Equal(order.isDone ? "desk_done" : "desk_busy", Desk(k));
			}
			Commands.Run("click " + Sticker(1));
			QuestType cancelled = Quests.quests[1];
			Assert.Same(cancelled, ReqItemsContainer.instance.myQuest);
			Assert.Equal(cancelled.localeBuilding(), Text("GUID/Board/Order/Label"));
			Commands.Run("click GUID/Board/Order/CancelButton");
			Assert.DoesNotContain(cancelled, Quests.quests);
			Assert.Equal(Quests.maxQuests, Quests.quests.Count);
			ClickAndWait("GUID/Board/Close");
			Assert.False(GUID.instance.boardObject.visible);
			Commands.Run("tap Desk");

			QuestType q = Quests.quests[0];
			foreach (QuestItem i in q.requiredItems)
				SetCount(i.itemName, i.count);
			Assert.Equal("desk_done", Desk(0));
			SetCount(q.requiredItems[0].itemName, q.requiredItems[0].count - 1);
			Assert.Equal("desk_busy", Desk(0));
			SetCount(PlayerItems.rubyName, 50);
			Commands.Run("click " + Sticker(0));
			Commands.Run("click GUID/Board/Order/OkButton");
			Assert.True(Shown("GUID/NotEnough"));
			// closed, it leaves the board open over its backdrop, and the HUD behind takes no press
			ClickAndWait("GUID/NotEnough/Close");
			Assert.True(GUID.instance.boardObject.visible && Shown("GUID/BgFill"));
			Assert.StartsWith("missed", Commands.Run("click GUID/HUD/Left/RubyBank"));
			Commands.Run("click GUID/Board/Order/OkButton");
			Assert.Equal(carStateEnum.IDLE, GUID.instance.Car.carState);
			BuyInNotEnough();
			Assert.False(Shown("GUID/NotEnough") || Shown("GUID/BgFill"));
			Assert.True(PlayerItems.itemCount(PlayerItems.rubyName) < 50);
			Assert.Equal(carStateEnum.DELIVER, GUID.instance.Car.carState);
			Assert.All(q.requiredItems, i => Assert.Equal(0, PlayerItems.itemCount(i.itemName)));
			Assert.DoesNotContain(q, Quests.quests);
			Assert.Equal(Quests.maxQuests, Quests.quests.Count);

			int coins = PlayerItems.itemCount(PlayerItems.coinName);
			Scene.Advance(GUID.instance.Car.tripTime + 2);
			Assert.Equal(carStateEnum.RETURN, GUID.instance.Car.carState);
			Assert.Equal(coins + q.rewardItems[0].count, PlayerItems.itemCount(PlayerItems.coinName));
		}, true);
	}
	// a tap on the truck shows its next level and price; too few coins open the bank and leave the truck as it is,
	// the price paid raises its level for good; Close closes.
	[Fact]
	public void TruckUpgradesForItsPrice()
	{
		Play.NewGame(save =>
		{
			SetCount(PlayerItems.coinName, 400);
			Commands.Run("tap Truck");
			Assert.True(Shown("GUID/CarWindow"));
			Assert.Equal(("500", "coin"), (Text("GUID/CarWindow/Price/Label"), Sprite("GUID/CarWindow/Price/Icon")));
			Assert.Equal("Next truck level: speed +10%, special drop chance 10%", Text("GUID/CarWindow/Text"));
			Commands.Run("click GUID/CarWindow/UpgradeButton");
			Assert.False(Shown("GUID/CarWindow"));
			Assert.True(GUID.instance.Bank.visible);
			Assert.Equal((0, 400), (GUID.instance.Car.carLevel, PlayerItems.itemCount(PlayerItems.coinName)));
			Control.instance.closeAllInterfaces();

			SetCount(PlayerItems.coinName, 600);
			Commands.Run("tap Truck");
			Commands.Run("click GUID/CarWindow/UpgradeButton");
			Assert.Equal((1, 100), (GUID.instance.Car.carLevel, PlayerItems.itemCount(PlayerItems.coinName)));
			Commands.Run("tap Truck");
			Assert.Equal("1500", Text("GUID/CarWindow/Price/Label"));
			Commands.Run("click GUID/CarWindow/CloseButton");
			Assert.False(Shown("GUID/CarWindow"));
			Assert.True(Control.enableControl);

			Play.Restart(save);
			Assert.Equal(1, GUID.instance.Car.carLevel);
		}, true);
	}
	static string Good(int k) => "GUID/TownShop/Goods/StoreShopItem(Clone)[" + k + "]";

	// the repaired shop lists its goods; a short drag sells nothing, a drag to the left puts one up for sale and a
	// tap after it adds none; Start without a worker sells nothing; with a friend hired through the strip's card
	// Start takes the goods, sends the truck and starts the sale, which over a restart pays its coins and XP hours later.
	[Fact]
	public void TownShopSellsItsGoodsWithAHiredFriend()
	{
		Play.NewGame(save =>
		{
			Reach(5);
			SetCount(PlayerItems.coinName, 200);
			Commands.Run("tap shop");
			Commands.Run("click GUID/Repair/OkButton");
			// a tap while the repair runs shows its timer, not the trade window
			Commands.Run("tap shop");
			Assert.Equal((true, false), (Shown("GUID/TimerBar"), Shown("GUID/TownShop")));
			Commands.Run("key escape");
			EntityShop shop = UnityEngine.Object.FindObjectsOfType<EntityShop>().Single();
			Scene.Advance(shop.currentState.timer + 2);
			SetCount("wheat", 10);
			SetCount("egg", 3);

			Commands.Run("tap shop");
			Assert.True(Shown("GUID/TownShop"));
			Assert.Equal(("Trade shop", "Worker needed"), (Text("GUID/TownShop/Name"), Text("GUID/TownShop/Worker0/Name")));
			Assert.Equal(("wheat", "10"), (Sprite(Good(0) + "/Icon"), Text(Good(0) + "/Count")));
			Commands.Run("drag " + Good(0) + " -100 0");
			Assert.False(Shown("GUID/TownShop/Trade/Slot0/Icon"));
			Commands.Run("drag " + Good(0) + " -300 0");
			Commands.Run("click " + Good(0));
			Commands.Run("drag " + Good(2) + " -300 0");
			Assert.Equal(("wheat", "1", "9"), (Sprite("GUID/TownShop/Trade/Slot0/Icon"), Text("GUID/TownShop/Trade/Slot0/Count"), Text(Good(0) + "/Count")));
			Assert.Equal(("egg", "1"), (Sprite("GUID/TownShop/Trade/Slot1/Icon"), Text("GUID/TownShop/Trade/Slot1/Count")));
			// 1.8 times the goods' prices, their experience, the 6-hour least
			Assert.Equal(("26", "4", "6 h"), (Text("GUID/TownShop/Coin"), Text("GUID/TownShop/Exp"), Text("GUID/TownShop/Time")));

			Commands.Run("click GUID/TownShop/StartButton");
			Assert.Equal(("working", carStateEnum.IDLE, 10), (shop.currentState.name, GUID.instance.Car.carState, PlayerItems.itemCount("wheat")));
			Commands.Run("click GUID/TownShop/CloseButton");
			Assert.False(Shown("GUID/TownShop"));

			// the empty worker place opens the friends strip, whose card hires the friend
			Commands.Run("tap shop");
			Commands.Run("click GUID/TownShop/Worker0");
			Scene.Advance(1);
			Assert.StartsWith("clicked", Commands.Run("click GUID/FriendsMenu/Friends/FriendCard(Clone)"));
			Scene.Advance(1);
			Assert.Equal(("Farmer", "All workers are here"), (Text("GUID/TownShop/Worker0/Name"), Text("GUID/TownShop/WorkerComment")));
			int coins = PlayerItems.itemCount(PlayerItems.coinName), exp = Player.instance.experience;
			Commands.Run("click GUID/TownShop/StartButton");
			Assert.False(Shown("GUID/TownShop"));
			Assert.Equal(("recipe_1", carStateEnum.DELIVER), (shop.currentState.name, GUID.instance.Car.carState));
			Assert.Equal((9, 2), (PlayerItems.itemCount("wheat"), PlayerItems.itemCount("egg")));
			// and so does a tap while the sale runs
			Commands.Run("tap shop");
			Assert.Equal((true, false), (Shown("GUID/TimerBar"), Shown("GUID/TownShop")));

			Scene.Advance(3 * 3600);
			Play.Restart(save);
			shop = UnityEngine.Object.FindObjectsOfType<EntityShop>().Single();
			Assert.Equal("recipe_1", shop.currentState.name);
			Scene.Advance(3 * 3600 + 5);
			Assert.Equal("working", shop.currentState.name);
			Assert.Equal((coins + 26, exp + 4), (PlayerItems.itemCount(PlayerItems.coinName), Player.instance.experience));
		}, true);
	}
}
