using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

// The rules EntityBase and the entity classes add that the farm jobs rest on.
public class EntityTests
{
	static EntityBase Entity(string id) => PlayerEntities.getEnteties().Single(e => e.ID == id);

	// A seed dropped on a bed sows it; the bed keeps its state and deadline over a restart, is ready when
	// the state's timer ends, and the harvest puts the drop in the items and moves the bed on to its next state.
	[Fact]
	public void BedGrowsKeepsItsDeadlineOverARestartAndHarvests()
	{
		Play.NewGame(save =>
		{
			string bed = PlayerEntities.getEnteties("gardenbed")[0].ID;
			if (Scene.Find("GUID/Traning/Button")?.activeInHierarchy == true)
				Commands.Run("click GUID/Traning/Button");
			Commands.Run("tap " + bed);
			int seeds = PlayerItems.itemCount("wheat");
			Assert.StartsWith("dropped", Commands.Run("dropon GUID/SeedMenu/ItemContainer/SeedCell " + bed));
			EntityStateType wheat = Entity(bed).currentState;
			Assert.Equal(("wheat", seeds - 1), (wheat.name, PlayerItems.itemCount("wheat")));
			long deadline = Entity(bed).currentTimer;
			Assert.InRange(deadline - Clocks.time, wheat.timer - 2, wheat.timer);

			Scene.Advance(wheat.timer / 2);
			Play.Restart(save);
			Assert.Equal("wheat", Entity(bed).currentState.name);
			Assert.Equal(deadline, Entity(bed).currentTimer);
			Assert.Equal(PlaintState.GROW, Entity(bed).ActionState());

			Scene.Advance(deadline - Clocks.time + 2);
			Assert.Equal(PlaintState.READY, Entity(bed).ActionState());
			int crop = PlayerItems.itemCount("wheat");
			int exp = Player.instance.experience;
			// the tap opens the harvest cell: the tool the next state asks for, dragged onto the bed
			Commands.Run("tap " + bed);
			Assert.StartsWith("dropped", Commands.Run("dropon GUID/SeedMenu/ItemContainer/SeedCell " + bed));
			Assert.Equal(crop + wheat.dropItems.First(d => d.itemType == "wheat").maxCount, PlayerItems.itemCount("wheat"));
			Assert.True(Player.instance.experience > exp);
			Assert.Equal(wheat.nextState, Entity(bed).currentState.name);
			Assert.Equal(PlaintState.EMPTY, Entity(bed).ActionState());
		});
	}

	static int Count(string name) => PlayerEntities.getEnteties(name)?.Length ?? 0;

	static string Pick(EntityBase e)
	{
		Commands.Run("tap " + e.ID);
		return Commands.Run("dropon GUID/SeedMenu/ItemContainer/SeedCell " + e.ID);
	}

	// The tree hangs fruit, a ripe one is picked for its drop and another grows in its place, until the tree
	// has given all it can; then it dies, and the axe clears it for its wood
	[Fact]
	public void TreeGivesItsFruitThenDiesAndIsCleared()
	{
		Play.NewGame(save =>
		{
			EntityTree tree = PlayerEntities.getEnteties("apple_tree")[0].GetComponent<EntityTree>();
			int total = tree.currentState.countCanDrop, apples = 0;
			for (int round = 0; round < 20 && apples < total; round++)
			{
				Scene.Advance(125);
				foreach (EntityBase apple in PlayerEntities.getEnteties("apple").Where(a => a.ActionState() == PlaintState.READY).ToArray())
				{
					Assert.StartsWith("dropped", Pick(apple));
					Assert.Equal(++apples, PlayerItems.itemCount("apple"));
				}
			}
			Assert.Equal(total, apples);
			Assert.Equal(0, Count("apple"));
			Assert.Equal(("dead", EntityTypes.DEADPLANT), (tree.currentState.name, tree.WhoAmI));

			PlayerItems.AddItem("icon_axe", 1);
			int wood = PlayerItems.itemCount("wood");
			Pick(tree);
			Scene.Advance(3);
			Assert.Equal(0, PlayerItems.itemCount("icon_axe"));
			Assert.True(PlayerItems.itemCount("wood") > wood);
			Assert.Equal(0, Count("apple_tree"));
		}, true);
	}

	// Debris takes its tool: without one nothing is cleared; with it the tool is spent, the drop paid and the
	// debris is gone, also after a restart
	[Fact]
	public void DebrisIsClearedOnlyWithItsTool()
	{
		Play.NewGame(save =>
		{
			EntityBase rock = PlayerEntities.getEnteties("rock")[0];
			string tool = rock.GetStateByName(rock.currentState.nextState).requiredItems[0].typeName;
			PlayerItems.RemoveItem(PlayerItems.rubyName, PlayerItems.itemCount(PlayerItems.rubyName), null, "test");
			Pick(rock);
			Play.ClickAndWait("GUID/NotEnough/Close");
			Scene.Frames(30);
			Assert.Equal(1, Count("rock"));

			PlayerItems.AddItem(tool, 1);
			int exp = Player.instance.experience, stones = PlayerItems.itemCount("stone");
			// a drop of two to three stones can give three
			EntityDropItem stone = rock.currentState.dropItems.First(d => d.itemType == "stone");
			stone.minCount = stone.maxCount - 1;
			Pick(rock);
			Scene.Advance(3);
			Assert.Equal(0, PlayerItems.itemCount(tool));
			Assert.Equal(stones + stone.maxCount, PlayerItems.itemCount("stone"));
			Assert.True(Player.instance.experience > exp);
			Assert.Equal(0, Count("rock"));
			Play.Restart(save);
			Assert.Equal(0, Count("rock"));
		}, true);
	}

	// The truck goes DELIVER -> RETURN (rewards paid) -> IDLE, one leg each, and a restart mid-trip resumes it.
	[Fact]
	public void TruckDeliversReturnsAndResumesAfterARestart()
	{
		Play.NewGame(save =>
		{
			EntityCar car = GUID.instance.Car;
			Assert.Equal(carStateEnum.IDLE, car.carState);
			// an order of the board, its goods at hand, sent as CarButton does
			QuestType q = Quests.quests[0];
			int[] stock = q.requiredItems.Select(r => PlayerItems.itemCount(r.itemName)).ToArray();
			foreach (QuestItem r in q.requiredItems)
				PlayerItems.AddItem(r.itemName, r.count, null, false, false);
			int[] had = q.rewardItems.Select(r => PlayerItems.itemCount(r.itemName)).ToArray();
			GUID.instance.doSendCar(q);
			Assert.Equal(carStateEnum.DELIVER, car.carState);
			Assert.Equal(stock, q.requiredItems.Select(r => PlayerItems.itemCount(r.itemName)).ToArray());
			Scene.Advance(car.tripTime / 2);
			Assert.Equal(had, q.rewardItems.Select(r => PlayerItems.itemCount(r.itemName)).ToArray());

			Play.Restart(save);
			car = GUID.instance.Car;
			Assert.Equal(carStateEnum.DELIVER, car.carState);
			Scene.Advance(car.tripTime + 5);
			Assert.Equal(carStateEnum.RETURN, car.carState);
			for (int i = 0; i < had.Length; i++)
				if (q.rewardItems[i].itemName != PlayerItems.ExperienceName)
					Assert.True(PlayerItems.itemCount(q.rewardItems[i].itemName) >= had[i] + q.rewardItems[i].count, q.rewardItems[i].itemName);
			Scene.Advance(car.tripTime + 5);
			Assert.Equal(carStateEnum.IDLE, car.carState);
		}, true);
	}

	// Coin and ruby take no room; a full store stops the harvest and offers its upgrade, which is
	// refused without its materials, otherwise pays them and raises the capacity (kept over a restart).
	[Fact]
	public void FullStoreStopsTheHarvestUntilUpgraded()
	{
		Play.NewGame(save =>
		{
			EntityStorage store = EntityStorage.instance;
			Assert.True(store.canAccommodate(PlayerItems.coinName, 100000));
			Assert.True(store.canAccommodate(PlayerItems.rubyName, 100000));
			Assert.True(store.canAccommodate(Items.instance.types.First(t => t.category == ItemCategory.TOOL).name, 100000));
			Assert.False(store.canAccommodate("wheat", store.capacity));
			// sown as the seed menu does, and grown
			EntityBase bed = PlayerEntities.getEnteties("gardenbed")[0];
			Assert.True(bed.setJob("wheat"));
			Scene.Advance(bed.currentState.timer + 2);
			Assert.Equal(PlaintState.READY, bed.ActionState());
			PlayerItems.AddItem("wheat", store.capacity - PlayerItems.TotalCount, null, false, false);
			int wheat = PlayerItems.itemCount("wheat");
			Commands.Run("tap " + bed.ID);
			Assert.StartsWith("dropped", Commands.Run("dropon GUID/SeedMenu/ItemContainer/SeedCell " + bed.ID));
			Assert.Equal(PlaintState.READY, bed.ActionState());
			Assert.Equal(wheat, PlayerItems.itemCount("wheat"));
			Assert.True(StoreInc.instance.visible);

			int capacity = store.capacity;
			Assert.False(store.upGrade());
			Assert.Equal(capacity, store.capacity);
			foreach (ItemPrice p in store.needMaterials)
				PlayerItems.AddItem(p.typeName, p.count, null, false, false);
			Assert.True(store.upGrade());
			Assert.True(store.capacity > capacity);
			Assert.True(store.needMaterials.All(p => PlayerItems.itemCount(p.typeName) == 0));
			Assert.True(store.canAccommodate(bed.currentState.dropItems));

			Play.Restart(save);
			Assert.True(EntityStorage.instance.capacity > capacity);
		}, true);
	}

	// An animal bought from the shop and released over its yard joins it and, once
	// placed, is saved; after a restart it is back in that yard, and every loaded entity (debris and trees too) runs.
	[Fact]
	public void BoughtAnimalJoinsItsYardAndLoadsBack()
	{
		Play.NewGame(save =>
		{
			EntityYard yard = (EntityYard)PlayerEntities.getEnteties().First(e => e is EntityYard y && y.itemName != "");
			string animal = yard.itemName;
			ShopType type = ShopTable.types.First(t => t.name == animal);
			// as the shop's drag does; the finger is then released over the yard
			EntityBase a = PlayerEntities.AddEntity(null, animal, true).GetComponent<EntityBase>();
			a.shopItem = type;
			int coins = PlayerItems.itemCount(PlayerItems.coinName);
			Commands.Run("tap " + yard.ID);
			Assert.False(ControlMoveTarget.enable);
			Assert.Contains(a.gameObject, yard.items);
			Assert.Equal(yard.ID, a.myBuilding);
			Assert.Equal(coins - type.priceVal, PlayerItems.itemCount(PlayerItems.coinName));

			Play.Restart(save);
			EntityBase back = Entity(a.ID);
			Assert.Equal(yard.ID, back.myBuilding);
			Assert.Contains(back.gameObject, ((EntityYard)Entity(yard.ID)).items);
			Assert.All(PlayerEntities.getEnteties(), e => Assert.NotNull(e.currentState));
			Assert.All(PlayerEntities.getEnteties().Where(e => e is EntityGarbage), e => e.IsReadyForDrop());
		}, true);
	}
}
