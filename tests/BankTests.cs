using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Play;

// The bank, the special offer, free rubies for a video, the casino and the treasure chest, each from the
// player's own input.
public class BankTests
{
	static int Count(string item) => PlayerItems.itemCount(item);

	// The goods on the bank's shown cards.
	static string[] Cards() => GUID.instance.Bank.Items.getItems().Where(c => c.gameObject.activeSelf).Select(c => c.myGood.tag).ToArray();

	static string[] Page(string page) => BankAssets.virtualGoods.Where(g => g.page == page).Select(g => g.tag).ToArray();

	// The HUD opens the bank on either tab, the tabs switch the cards, an unpaid purchase changes nothing,
	// a paid one credits its pack once and is kept.
	[Fact]
	public void BankOpensFromTheHudAndCreditsOnlyAPaidPack() => Play.NewGame(save =>
	{
		Commands.Run("click GUID/HUD/Left/CoinBank");
		Assert.Equal(Page("coin"), Cards());
		Commands.Run("click GUID/Bank/Tabs/Ruby");
		Assert.Equal(Page("ruby"), Cards());
		Commands.Run("click GUID/Bank/Close");
		Assert.False(Shown("GUID/Bank"));

		Commands.Run("click GUID/HUD/Left/RubyBank");
		Assert.Equal(Page("ruby"), Cards());
		virtualGood good = GUID.instance.Bank.Items.getItems()[1].myGood;
		int rubies = Count("ruby"), pack = good.bonuses.Single(b => b.name == "ruby").count;
		Commands.Run("click GUID/Bank/Items/BankItem(Clone)[1]");
		Scene.Advance(3);
		Assert.Equal(rubies, Count("ruby"));
		Assert.True(Shown("GUID/Bank"));

		BillingStore.PayNext(good.tag);
		Commands.Run("click GUID/Bank/Items/BankItem(Clone)[1]");
		Scene.Advance(3);
		Assert.Equal(rubies + pack, Count("ruby"));
		Assert.False(Shown("GUID/Bank"));
		Play.Restart(save);
		Assert.Equal(rubies + pack, Count("ruby"));
	}, true);

	// At its level the offer starts when the experience grows, its button counts down and shows the pack,
	// which is bought through the bank's purchase path: unpaid nothing changes, paid the pack lands and the offer ends.
	[Fact]
	public void SpecialOfferShowsItsPackAndEndsWhenBought() => Play.NewGame(save =>
	{
		PlayerItems.AddItem("experience", 30);
		if (Shown("GUID/LevelUp"))
			Commands.Run("click GUID/LevelUp/Close");
		Assert.False(Shown("GUID/HUD/Right/Offer"));
		PlayerItems.AddItem("experience", 10);
		Scene.Advance(3);
		Assert.True(Shown("GUID/HUD/Right/Offer"));
		Assert.StartsWith("59:", Scene.Find("GUID/HUD/Right/Offer/Time").GetComponent<UILabel>().text);

		Commands.Run("click GUID/HUD/Right/Offer");
		virtualGood good = Scene.Find("GUID/Special/Items/Item1").GetComponent<SpecialItem>().myGood;
		Assert.Equal(Page("starter"), new[] { good.tag });
		int rubies = Count("ruby"), coins = Count("coin");
		Commands.Run("click GUID/Special/Items/Item1");
		Scene.Advance(3);
		Assert.Equal((rubies, coins), (Count("ruby"), Count("coin")));
		Assert.True(Shown("GUID/HUD/Right/Offer"));

		BillingStore.PayNext(good.tag);
		Commands.Run("click GUID/Special/Items/Item1");
		Scene.Advance(3);
		Assert.Equal((rubies + good.count, coins + int.Parse(good.count2)), (Count("ruby"), Count("coin")));
		Assert.False(Shown("GUID/HUD/Right/Offer"));
		Commands.Run("click GUID/Special/Close");
		Assert.False(Shown("GUID/Special"));
		Play.Restart(save);
		Assert.False(Shown("GUID/HUD/Right/Offer"));
	}, true);

	// The video button shows no ad unless one is granted; a granted ad's points become rubies, saved at once.
	[Fact]
	public void GrantedVideoTurnsItsPointsIntoRubies() => Play.NewGame(save =>
	{
		int rubies = Count("ruby");
		Commands.Run("click GUID/HUD/Right/VideoButton");
		Assert.Equal(rubies, Count("ruby"));

		TapjoyPlugin.TestGrantPoints(25);
		Commands.Run("click GUID/HUD/Right/VideoButton");
		Assert.Equal(rubies + 25, Count("ruby"));
		Play.Load(save);
		Assert.Equal(rubies + 25, Count("ruby"));
	}, true);

	// The coins a line of three alike pays.
	static int Coins(CasinoStuff[] line) => line.Any(c => c.StuffType != line[0].StuffType) ? 0
		: line[0].StuffType == CasinoStuff.STUFF_TYPE.COIN_500 ? 500 : line[0].StuffType == CasinoStuff.STUFF_TYPE.COIN_1000 ? 1000 : 0;

	static int Spin()
	{
		Commands.Run("click GUID/Casino/Spin");
		Scene.Advance(5);
		CasinoWindow w = CasinoWindow.instance;
		return Coins(w.line_1) + Coins(w.line_2) + Coins(w.line_3);
	}

	// The casino opens at its level; the first spin of the day is free, the next cost 200 coins, wins pay
	// their prizes, too few coins open the bank; the used free spin is kept over a restart.
	[Fact]
	public void CasinoGivesOneFreeSpinADayThenTakesCoins() => Play.NewGame(save =>
	{
		Commands.Run("tap casino");
		Assert.False(Shown("GUID/Casino"));
		Commands.Run("key escape");
		PlayerItems.AddItem("experience", 30);
		if (Shown("GUID/LevelUp"))
			Commands.Run("click GUID/LevelUp/Close");
		Commands.Run("wait 1");

		Commands.Run("tap casino");
		Assert.Equal("Free spin", Scene.Find("GUID/Casino/Spin/Label").GetComponent<UILabel>().text);
		int coins = Count("coin");
		int won = Spin();
		Assert.True(won > 0);
		Assert.Equal(coins + won, Count("coin"));
		Assert.Equal("Spin", Scene.Find("GUID/Casino/Spin/Label").GetComponent<UILabel>().text);
		coins = Count("coin");
		won = Spin();
		Assert.Equal(coins - CasinoGameLogic.SPIN_PRICE + won, Count("coin"));

		PlayerItems.RemoveItem("coin", Count("coin") - 150);
		Commands.Run("click GUID/Casino/Spin");
		Assert.Equal(150, Count("coin"));
		Assert.False(Shown("GUID/Casino"));
		Assert.True(Shown("GUID/Bank"));
		Assert.Equal(Page("coin"), Cards());

		Play.Restart(save);
		Assert.False(Shown("Sections/Square/casino/FreeSpin"));
		Commands.Run("tap casino");
		Assert.Equal("Spin", Scene.Find("GUID/Casino/Spin/Label").GetComponent<UILabel>().text);
		Commands.Run("click GUID/Casino/Close");
		Assert.False(Shown("GUID/Casino"));
	}, true);

	// A signed-in player finds a chest; rubies reveal one more slot (too few open the bank), taking pays the
	// revealed slots and removes the chest, which comes back only after its time.
	[Fact]
	public void ChestRevealsSlotsForRubiesAndPaysThemWhenTaken() => Play.NewGame(save =>
	{
		WrapperBase.instance.login();
		// the mill moved: the next chest lands beside it, on a free cell
		Commands.Run("hold feed_mill 72 72");
		Play.Restart(save);
		Commands.Run("tap chest");
		Assert.True(Shown("GUID/Chest"));
		chestData data = Chestprocessor.instance.chest.data;
		Assert.Equal("01", data.opened);
		int rubies = Count("ruby");
		Commands.Run("click GUID/Chest/Slots/Slot0");
		Assert.Equal(rubies - 3, Count("ruby"));
		Assert.Equal(3, data.opened.Length);
		Assert.True(Shown("GUID/Chest/Items/Item" + data.opened[2] + "/Check"));

		Commands.Run("click GUID/Chest/Slots/Slot1");
		Assert.Equal(rubies - 3, Count("ruby"));
		Assert.Equal(3, data.opened.Length);
		Assert.True(Shown("GUID/Bank"));
		Assert.Equal(Page("ruby"), Cards());
		Commands.Run("key escape");

		Commands.Run("tap chest");
		var paid = data.opened.Select(c => data.dropItems[c - '0']).ToArray();
		var expected = paid.Select(i => i.typeName).Distinct().ToDictionary(n => n, n => Count(n) + paid.Where(i => i.typeName == n).Sum(i => i.count));
		Commands.Run("click GUID/Chest/Take");
		Scene.Advance(2);
		Assert.All(expected, e => Assert.Equal(e.Value, Count(e.Key)));
		Assert.False(Shown("GUID/Chest"));
		Assert.Null(Scene.Find("chest"));
		Play.Restart(save);
		Assert.Null(Scene.Find("chest"));
		// six hours on, the farm loaded again (as on coming home from a visit) has a new chest
		Scene.Advance(6 * 3600 + 5);
		Profile.instance.goHome();
		Scene.Frames(30);
		Assert.NotNull(Scene.Find("chest"));
	}, true);
}
