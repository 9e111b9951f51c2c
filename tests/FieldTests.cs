using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Play;

// Field control (pan and zoom, taps, moving) and the farm's production: speed-up, factories, the mine,
// the animal pen and the last-seed confirmation, played through the example's commands.
public class FieldTests
{
	const string Cell = "GUID/SeedMenu/ItemContainer/SeedCell";

	static EntityBase Entity(string name) => PlayerEntities.getEnteties().First(e => e.name == name || e.ID == name);

	// The shop's cell for a good, by its path (the n-th of its name among its siblings).
	static string ShopCell(string good) =>
		ClickPath(Shop.instance.GetComponentsInChildren<ShopItem>().First(i => i.type != null && i.type.name == good).gameObject);

	// A drag over the field pans the camera, unless it is under 40 px or a menu is open; a pinch zooms
	// within the camera's bounds.
	[Fact]
	public void DragPansAndPinchZoomsTheField()
	{
		Play.NewGame(save =>
		{
			Transform camera = Camera.main.transform;
			IsoCameraZoom zoom = Camera.main.GetComponent<IsoCameraZoom>();
			Vector3 at = camera.position;
			Commands.Run("pan 20 10");
			Assert.Equal(at, camera.position);
			Commands.Run("pan 200 -100");
			Assert.True(camera.position.x < at.x - 4 && camera.position.z > at.z + 2, camera.position.ToString());

			Commands.Run("tap feed_mill");
			Assert.True(Shown("GUID/TaskMenu"));
			at = camera.position;
			Commands.Run("pan 200 -100");
			Assert.Equal(at, camera.position);

			float size = Camera.main.orthographicSize;
			Commands.Run("pinch 100");
			Assert.InRange(Camera.main.orthographicSize, zoom.minSize, size - 1);
			Commands.Run("pinch -2000");
			Assert.Equal(zoom.maxSize, Camera.main.orthographicSize);
		}, true);
	}

	// A tap on a factory opens its products and its task menu.
	[Fact]
	public void TappingAFactoryOpensItsMenus()
	{
		Play.NewGame(save =>
		{
			Reach(2);
			Commands.Run("tap feed_mill");
			Assert.True(Shown(Cell));
			Assert.Equal("feed_chicken", Scene.Find(Cell).GetComponent<GardenBedItem>().sowName);
			Assert.Equal("Feed mill", Text("GUID/TaskMenu/Label"));
			Assert.Equal(Entity("feed_mill").stackSlotAvail, Scene.Find("GUID/TaskMenu/TaskItems").GetComponent<TaskItemsContainer>().numItems);
			Assert.Equal("10", Text("GUID/TaskMenu/TaskItems/ExtendButton/Label"));
		}, true);
	}

	// A held building follows the finger; over another one it is refused and goes back on release, on a free
	// spot it stays (kept after a restart); the building it overlapped can still be moved.
	[Fact]
	public void HeldBuildingMovesOnlyToAFreeSpot()
	{
		Play.NewGame(save =>
		{
			EntityBase mill = Entity("feed_mill"), bed = PlayerEntities.getEnteties("gardenbed").Last();
			Vector3 home = mill.transform.position;
			// pressed on the middle of its box, (7, 5), at 36 px a unit: onto the bed at (2, 2)
			Commands.Run("hold feed_mill -170 -130");
			Assert.Equal(home, mill.transform.position);
			Commands.Run("hold feed_mill 160 0");
			Vector3 moved = mill.transform.position;
			Assert.Equal((home.x + 6, home.z + 2), (moved.x, moved.z));
			Commands.Run("hold " + bed.ID + " 0 150");
			Assert.NotEqual(2f, bed.transform.position.z);

			Play.Restart(save);
			Assert.Equal(moved, Entity("feed_mill").transform.position);
		}, true);
	}

	// The timer bar's speed-up ends a crop's timer for its rubies and moves on to the next growing one; with
	// too few rubies it opens the bank instead; a factory's task menu speeds up its job, free under 160 s.
	[Fact]
	public void SpeedUpEndsTheTimerForRubies()
	{
		Play.NewGame(save =>
		{
			Reach(3);
			EntityBase[] beds = PlayerEntities.getEnteties("gardenbed");
			foreach (EntityBase b in beds.Take(2))
			{
				Commands.Run("tap " + b.ID);
				Commands.Run("dropon " + Cell + "[2] " + b.ID);
				Assert.Equal("cabbage", b.currentState.name);
			}
			int rubies = PlayerItems.itemCount(PlayerItems.rubyName);
			Commands.Run("tap " + beds[0].ID);
			Assert.Equal("1   ", Text("GUID/TimerBar/SpeedUp/Cost"));
			Commands.Run("click GUID/TimerBar/SpeedUp");
			Scene.Advance(1);
			Assert.Equal(rubies - 1, PlayerItems.itemCount(PlayerItems.rubyName));
			Assert.Equal(PlaintState.READY, beds[0].ActionState());
			// the bar now shows the other growing bed
			Assert.True(Shown("GUID/TimerBar"));

			PlayerItems.RemoveItem(PlayerItems.rubyName, rubies - 1);
			Commands.Run("click GUID/TimerBar/SpeedUp");
			Assert.True(GUID.instance.Bank.visible);
			Assert.Equal(PlaintState.GROW, beds[1].ActionState());
			Commands.Run("key escape");

			Commands.Run("tap feed_mill");
			Commands.Run("dropon " + Cell + " feed_mill");
			Assert.Equal("Free", Text("GUID/TaskMenu/MainItem/SpeedUp/Price"));
			Commands.Run("click GUID/TaskMenu/MainItem/SpeedUp");
			Assert.Equal("idle", Entity("feed_mill").currentState.name);
			Assert.Contains("feed_chicken", ((EntityFactory)Entity("feed_mill")).table);
		}, true);
	}

	// After a restart an idle factory starts the first order in full; more orders queue up to its slots;
	// an extra slot is bought with rubies (too few opens the bank); the products land on its table and a tap
	// collects them. A factory bought from the shop is built first, then takes orders.
	[Fact]
	public void FactoryQueuesOrdersAndBuysASlot()
	{
		Play.NewGame(save =>
		{
			Reach(2);
			PlayerItems.AddItem("corn", 10);
			Play.Restart(save);
			Scene.Advance(70);
			EntityFactory mill = (EntityFactory)Entity("feed_mill");
			Commands.Run("tap feed_mill");
			for (int i = 0; i < 4; i++)
				Commands.Run("dropon " + Cell + " feed_mill");
			Assert.Equal("feed_chicken", mill.currentState.name);
			Assert.InRange(mill.currentTimer - Clocks.time, 55, 60);
			Assert.Equal(2, mill.jobStack.Count);

			int rubies = PlayerItems.itemCount(PlayerItems.rubyName);
			Commands.Run("click GUID/TaskMenu/TaskItems/ExtendButton");
			Assert.True(GUID.instance.Bank.visible);
			Commands.Run("key escape");
			PlayerItems.AddItem(PlayerItems.rubyName, 10);
			Commands.Run("tap feed_mill");
			Commands.Run("click GUID/TaskMenu/TaskItems/ExtendButton");
			Assert.Equal((3, rubies), (mill.stackSlotAvail, PlayerItems.itemCount(PlayerItems.rubyName)));
			Commands.Run("dropon " + Cell + " feed_mill");
			Assert.Equal(3, mill.jobStack.Count);

			Scene.Advance(61);
			Assert.Equal(2, mill.jobStack.Count);
			int feed = PlayerItems.itemCount("feed_chicken");
			Commands.Run("key escape");
			Commands.Run("tap feed_mill");
			Assert.Equal(feed + 3, PlayerItems.itemCount("feed_chicken"));

			// the bakery, bought and carried to a free spot
			Reach(4);
			PlayerItems.AddItem(PlayerItems.coinName, 100);
			GUID.instance.OpenShop("FACTORY");
			int coins = PlayerItems.itemCount(PlayerItems.coinName);
			Commands.Run("drag " + ShopCell("bakery") + " -300 0");
			Commands.Run("pan -216 144");
			EntityBase bakery = Entity("bakery");
			Assert.Equal(("build", coins - 300), (bakery.currentState.name, PlayerItems.itemCount(PlayerItems.coinName)));
			Scene.Advance(31);
			Commands.Run("tap bakery");
			Commands.Run("dropon " + Cell + " bakery");
			Assert.Equal("bread", bakery.currentState.name);
		}, true);
	}

	// Below level 5 the mine does not open; then the repair pays its coins and runs its timer, mining is paid
	// and its ore is collected from its table tap by tap; mining again with too few coins opens the not-enough window.
	[Fact]
	public void MineIsRepairedAndItsOreCollected()
	{
		Play.NewGame(save =>
		{
			EntityBase mine = Entity("mine");
			Commands.Run("tap mine");
			Assert.False(Shown("GUID/Repair"));
			Reach(5);
			int coins = PlayerItems.itemCount(PlayerItems.coinName);
			Commands.Run("tap mine");
			Assert.Equal("100", Text("GUID/Repair/Coins"));
			Commands.Run("click GUID/Repair/OkButton");
			Assert.Equal(("repair", coins - 100), (mine.currentState.name, PlayerItems.itemCount(PlayerItems.coinName)));
			Scene.Advance(61);
			Assert.Equal("idle", mine.currentState.name);

			Commands.Run("tap mine");
			Assert.Equal("30", Text("GUID/Repair/Coins"));
			Commands.Run("click GUID/Repair/OkButton");
			Assert.Equal(("mine", coins - 130), (mine.currentState.name, PlayerItems.itemCount(PlayerItems.coinName)));
			Scene.Advance(121);
			Assert.Equal("idle", mine.currentState.name);
			Assert.Equal(new[] { "wood", "wood", "stone", "stone" }, ((EntityMine)mine).table.Where(t => t != "experience").Take(4));
			int exp = Player.instance.experience;
			Commands.Run("tap mine");
			Commands.Run("tap mine");
			Assert.Equal((2, 2), (PlayerItems.itemCount("wood"), PlayerItems.itemCount("stone")));
			Assert.Equal(exp + 2, Player.instance.experience);

			PlayerItems.RemoveItem(PlayerItems.coinName, PlayerItems.itemCount(PlayerItems.coinName) - 20);
			Commands.Run("tap mine");
			Commands.Run("click GUID/Repair/OkButton");
			Assert.Equal(("idle", 20), (mine.currentState.name, PlayerItems.itemCount(PlayerItems.coinName)));
			Assert.True(Shown("GUID/NotEnough"));
		}, true);
	}

	// An empty coop opens the shop's animals; a chicken dragged from there onto the coop is paid and
	// joins it, wanders, eats its feed and lays an egg, and is back in its coop, wandering, after a restart.
	[Fact]
	public void ChickenBoughtIntoTheCoopWandersEatsAndLays()
	{
		Play.NewGame(save =>
		{
			Reach(2);
			EntityYard coop = (EntityYard)Entity("coop");
			Commands.Run("tap coop");
			Assert.True(Shop.instance.visible);
			int coins = PlayerItems.itemCount(PlayerItems.coinName);
			Commands.Run("dropon " + ShopCell("chicken") + " coop");
			EntityBase chicken = Entity("chicken");
			Assert.Equal((coop.ID, coins - 30), (chicken.myBuilding, PlayerItems.itemCount(PlayerItems.coinName)));
			Assert.Contains(chicken.gameObject, coop.items);
			Vector3 at = chicken.transform.position;
			Scene.Advance(3);
			Assert.NotEqual(at, chicken.transform.position);

			int feed = PlayerItems.itemCount("feed_chicken");
			Commands.Run("tap coop");
			Commands.Run("dropon " + Cell + " " + chicken.ID);
			Assert.Equal(("feed", feed - 1), (chicken.currentState.name, PlayerItems.itemCount("feed_chicken")));
			Commands.Run("tap " + chicken.ID);
			Assert.Equal("Eating", Text("GUID/TimerBar/Name"));
			Scene.Advance(91);
			Commands.Run("tap coop");
			Commands.Run("dropon " + Cell + " " + chicken.ID);
			Assert.Equal(("hungry", 1), (chicken.currentState.name, PlayerItems.itemCount("egg")));

			Play.Restart(save);
			chicken = Entity(chicken.ID);
			Assert.Contains(chicken.gameObject, ((EntityYard)Entity("coop")).items);
			at = chicken.transform.position;
			Scene.Advance(3);
			Assert.NotEqual(at, chicken.transform.position);
		}, true);
	}

	// An order that uses the last seed asks first: Cancel leaves the seed and the factory idle, OK goes on.
	[Fact]
	public void LastSeedIsUsedOnlyWhenConfirmed()
	{
		Play.NewGame(save =>
		{
			Reach(2);
			PlayerItems.RemoveItem("corn", PlayerItems.itemCount("corn") - 2);
			Commands.Run("tap feed_mill");
			Commands.Run("dropon " + Cell + " feed_mill");
			Assert.True(Shown("GUID/LastSeed"));
			Assert.Equal("corn", Scene.Find("GUID/LastSeed/Seeds").GetComponentInChildren<NAItem>().sprite.spriteName);
			Commands.Run("click GUID/LastSeed/Cancel");
			Assert.False(Shown("GUID/LastSeed"));
			Assert.Equal(("idle", 2), (Entity("feed_mill").currentState.name, PlayerItems.itemCount("corn")));

			Commands.Run("tap feed_mill");
			Commands.Run("dropon " + Cell + " feed_mill");
			Commands.Run("click GUID/LastSeed/Ok");
			Assert.Equal(("feed_chicken", 0), (Entity("feed_mill").currentState.name, PlayerItems.itemCount("corn")));
		}, true);
	}

	// The tutorial's sowing step waits for a seed really sown (Control.cs): with no wheat the drop opens the
	// not-enough window and the step stays. Its growing step waits for the sown bed's timer, also after a restart
	// (EntityGardenBed.cs: the empty beds end no timer at load).
	[Fact]
	public void TutorialStepsWaitForTheirBed()
	{
		foreach (bool seeds in new[] { false, true })
			Play.NewGame(save =>
			{
				Commands.Run("click GUID/Traning/Button");
				string bed = PlayerEntities.getEnteties("gardenbed")[0].ID;
				Commands.Run("tap " + bed);
				string step = Traning.serialized;
				if (!seeds)
					PlayerItems.RemoveItem("wheat", PlayerItems.itemCount("wheat"));
				Commands.Run("dropon " + Cell + " " + bed);
				Assert.Equal(seeds, step != Traning.serialized);
				Assert.Equal(!seeds, Shown("GUID/NotEnough"));
				if (!seeds)
					return;
				step = Traning.serialized;
				Play.Restart(save);
				Assert.Equal(step, Traning.serialized);
				Scene.Advance(61);
				Assert.NotEqual(step, Traning.serialized);
			});
	}
}
