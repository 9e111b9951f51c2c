using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Play;

// The shop, the land zones, the town shop's repair and the storehouse, played through the example.
public class ShopTests
{
	static EntityBase Entity(string id) => PlayerEntities.getEnteties().Single(e => e.ID == id);

	static string[] Cells(string path, Func<Transform, string> what)
	{
		Transform t = Scene.Find(path).transform;
		return Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeSelf && c.FindChild("Icon") != null).Select(what).ToArray();
	}

	// the finger, down since the drag out of the shop, moves to a free spot of the field and lets go
	static void ReleaseAt(float x, float z)
	{
		Input.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(x, 0, z)));
		Input.SetMouseButton(0, true);
		Scene.Frames(2);
		Input.SetMouseButton(0, false);
		Scene.Frames(15);
	}

	static string Sprite(Transform cell) => cell.FindChild("Icon").GetComponent<UISprite>().spriteName;

	// each tab lists its page; a feed mill dragged out is paid when released on the field, builds, then works and
	// is kept; with too few coins the bench opens NotEnough, and closing it takes the unpaid bench away.
	[Fact]
	public void ShopPagesBuyAFactoryAndCancelAnUnpaidBench()
	{
		Play.NewGame(save =>
		{
			Reach(2);
			SetCount(PlayerItems.coinName, 160);
			Assert.Equal("but_ico_shop", Scene.Find("GUID/HUD/Right/ShopPanel/ShopButton/Icon").GetComponent<UISprite>().spriteName);
			Commands.Run("click GUID/HUD/Right/ShopPanel/ShopButton");
			Assert.True(Shop.instance.visible);
			foreach (string page in new[] { "FARM", "ANIMAL", "DECOR", "FACTORY" })
			{
				Commands.Run("click GUID/Shop/" + page);
				Assert.Equal(ShopTable.types.Where(t => t.page == page).Select(t => t.name).Distinct(), Cells("GUID/Shop", Sprite));
			}
			Assert.Equal(new[] { "150", "Opens at level 4" }, new[] { Text("GUID/Shop/ShopItem(Clone)/Price"), Text("GUID/Shop/ShopItem(Clone)[1]/Text") });
			Assert.Equal("1 / 2", Text("GUID/Shop/ShopItem(Clone)/Count"));

			Commands.Run("drag GUID/Shop/ShopItem(Clone) -300 0");
			Assert.Equal(160, PlayerItems.itemCount(PlayerItems.coinName));
			ReleaseAt(8, -6);
			Assert.Equal(10, PlayerItems.itemCount(PlayerItems.coinName));
			// the open page counts it: the offer is at its limit, and a drag buys no third
			Assert.Equal("You have the most you can own (2)", Text("GUID/Shop/ShopItem(Clone)/Text"));
			Commands.Run("drag GUID/Shop/ShopItem(Clone) -300 0");
			Assert.Equal(2, PlayerEntities.getEnteties("feed_mill").Length);
			EntityBase mill = PlayerEntities.getEnteties("feed_mill").Last();
			Assert.Equal("build", mill.currentState.name);
			Scene.Advance(mill.currentState.timer + 2);
			Assert.Equal("idle", mill.currentState.name);

			int benches = PlayerEntities.getEnteties("bench").Length;
			// a price cell written with a range, as the shop's price field allows, asks its lower bound
			ShopTable.types.First(t => t.name == "bench").price = "coin:15-20";
			Commands.Run("click GUID/Shop/DECOR");
			Assert.Equal("15", Text("GUID/Shop/ShopItem(Clone)/Price"));
			Commands.Run("drag GUID/Shop/ShopItem(Clone) -300 0");
			ReleaseAt(4, -7);
			Assert.True(Shown("GUID/NotEnough"));
			Assert.Equal(10, PlayerItems.itemCount(PlayerItems.coinName));
			// as the window's close button does
			ClickAndWait("GUID/NotEnough/Close");
			Assert.Equal(benches, PlayerEntities.getEnteties("bench").Length);
			Assert.True(Control.enableControl);

			Play.Restart(save);
			Assert.Equal("idle", Entity(mill.ID).currentState.name);
			Assert.Equal(benches, PlayerEntities.getEnteties("bench").Length);
		}, true);
	}

	// a locked zone shows its price; too few coins goes to NotEnough and leaves it locked, the price paid opens it
	// for good.
	[Fact]
	public void LandZoneOpensForItsPriceAndStaysOpen()
	{
		Play.NewGame(save =>
		{
			Commands.Run("tap Zone1");
			Assert.Equal("This land opens at level 4", Text("GUID/TerrainBuy/Text"));
			Commands.Run("click GUID/TerrainBuy/CloseButton");
			Assert.False(Shown("GUID/TerrainBuy"));

			Reach(4);
			SetCount(PlayerItems.coinName, 150);
			Commands.Run("tap Zone1");
			Assert.Equal("200", Text("GUID/TerrainBuy/Price"));
			Commands.Run("click GUID/TerrainBuy/OkButton");
			Assert.True(Shown("GUID/NotEnough"));
			Assert.False(Terrains.instance.enTerrs[1]);
			Assert.Equal(150, PlayerItems.itemCount(PlayerItems.coinName));
			ClickAndWait("GUID/NotEnough/Close");

			SetCount(PlayerItems.coinName, 250);
			Commands.Run("tap Zone1");
			Commands.Run("click GUID/TerrainBuy/OkButton");
			Assert.False(Shown("GUID/TerrainBuy"));
			Assert.Equal(50, PlayerItems.itemCount(PlayerItems.coinName));
			Assert.True(Terrains.instance.enTerrs[1]);

			Play.Restart(save);
			Assert.True(Terrains.instance.enTerrs[1]);
			Assert.True(Scene.Find("Terrains/Zone1").GetComponent<closedTerrain>().terrainEnabled);
			Assert.False(Terrains.instance.enTerrs[2]);
		}, true);
	}

	// the broken town shop's Repair window asks its coins; too few goes to NotEnough, paid it repairs over its
	// timer and works, kept in the sections' save.
	[Fact]
	public void BrokenTownShopIsRepairedAndWorksAfterItsTimer()
	{
		Play.NewGame(save =>
		{
			Reach(5);
			EntityBase shop = UnityEngine.Object.FindObjectsOfType<EntityShop>().Single();
			SetCount(PlayerItems.coinName, 150);
			Commands.Run("tap shop");
			Assert.Equal("200", Text("GUID/Repair/Coins"));
			Commands.Run("click GUID/Repair/OkButton");
			Assert.True(Shown("GUID/NotEnough"));
			Assert.Equal(PlaintState.BROKEN, shop.ActionState());
			ClickAndWait("GUID/NotEnough/Close");

			SetCount(PlayerItems.coinName, 300);
			Commands.Run("tap shop");
			Commands.Run("click GUID/Repair/OkButton");
			Assert.False(Shown("GUID/Repair"));
			Assert.Equal(100, PlayerItems.itemCount(PlayerItems.coinName));
			Assert.Equal("repair", shop.currentState.name);
			Scene.Advance(shop.currentState.timer + 2);
			Assert.Equal("working", shop.currentState.name);

			Play.Restart(save);
			Assert.Equal("working", UnityEngine.Object.FindObjectsOfType<EntityShop>().Single().currentState.name);
		}, true);
	}

	// the storehouse lists the items of each tab with their counts (an empty tab lists none), shows "used / max",
	// and Close gives the field back.
	[Fact]
	public void StoreListsItemsByCategoryAndCloses()
	{
		Play.NewGame(save =>
		{
			Commands.Run("tap Storehouse");
			Assert.True(Store.instance.visible);
			Assert.False(Control.enableControl);
			Assert.Contains(PlayerItems.TotalCount + " / " + EntityStorage.instance.capacity, Text("GUID/Store/Capacity"));
			foreach (ItemCategory page in new[] { ItemCategory.SEED, ItemCategory.TOOL, ItemCategory.PRODUCT })
			{
				Commands.Run("click GUID/Store/Tabs/" + page);
				string[] held = PlayerItems.instance.itemsKeys().Where(i => Items.GetItemType(i)?.category == page).ToArray();
				Assert.Equal(held.Select(i => i + " " + PlayerItems.itemCount(i)), Cells("GUID/Store/Panel/Grid", c => Sprite(c) + " " + c.FindChild("countLabel").GetComponent<UILabel>().text));
				Assert.Equal(page == ItemCategory.TOOL, held.Length == 0);
			}
			ClickAndWait("GUID/Store/CloseButton");
			Assert.False(Store.instance.visible);
			Assert.True(Control.enableControl);
		}, true);
	}

	// the upgrade window lists the materials; without them the upgrade goes to NotEnough, a row's ruby button buys
	// them, and the upgrade then raises the capacity for good.
	[Fact]
	public void StoreUpgradeBuysItsMaterialsAndRaisesTheCapacity()
	{
		Play.NewGame(save =>
		{
			ItemPrice need = EntityStorage.instance.needMaterials.Single();
			Commands.Run("tap Storehouse");
			Commands.Run("click GUID/Store/UpgradeButton");
			Assert.True(StoreInc.instance.visible);
			Assert.Equal("Upgrade to 150", Text("GUID/StoreInc/UpTo"));
			Assert.Equal(need.typeName, Sprite(Scene.Find("GUID/StoreInc/Items/IncItem(Clone)").transform));
			Commands.Run("click GUID/StoreInc/UpIncButton");
			Assert.True(Shown("GUID/NotEnough"));
			Assert.Equal(100, EntityStorage.instance.capacity);
			ClickAndWait("GUID/NotEnough/Close");

			PlayerItems.AddItem(PlayerItems.rubyName, 30, null, false, false);
			int rubies = PlayerItems.itemCount(PlayerItems.rubyName);
			Commands.Run("tap Storehouse");
			Commands.Run("click GUID/Store/UpgradeButton");
			int price = int.Parse(Text("GUID/StoreInc/Items/IncItem(Clone)/RubyButton/Label"));
			Commands.Run("click GUID/StoreInc/Items/IncItem(Clone)/RubyButton");
			Assert.Equal((need.count, rubies - price), (PlayerItems.itemCount(need.typeName), PlayerItems.itemCount(PlayerItems.rubyName)));
			Assert.True(Shown("GUID/StoreInc/Items/IncItem(Clone)/Ok"));
			Commands.Run("click GUID/StoreInc/UpIncButton");
			Assert.Equal(150, EntityStorage.instance.capacity);
			Assert.Equal(0, PlayerItems.itemCount(need.typeName));
			Assert.True(Store.instance.visible);
			Assert.EndsWith("/ 150", Text("GUID/Store/Capacity"));

			Play.Restart(save);
			Assert.Equal(150, EntityStorage.instance.capacity);
		}, true);
	}
}
