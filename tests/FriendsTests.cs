using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;
using static Play;

// Social quests, the friends strip and visits, help on a friend's farm, invites, gifts and the restore of
// a farm, played against the server stand-in on a copy of its shipped data (stubs/server/data).
public class FriendsTests : IClassFixture<Server>
{
	readonly Server server;

	public FriendsTests(Server server)
	{
		this.server = server;
	}

	// A new game online, past the tutorial or not.
	void Online(Action<string> play, bool pastTutorial) => Play.NewGame(play, pastTutorial, server.Url);

	static void Click(string path)
	{
		Assert.StartsWith("clicked", Commands.Run("click " + path));
	}

	static int Count(string item) => PlayerItems.itemCount(item);

	static string[] Farm() => PlayerEntities.getEnteties().Select(e => e.ID).OrderBy(id => id).ToArray();

	static void SignIn()
	{
		Click("GUID/HUD/Left/SettingsButton");
		Click("GUID/Settings/FBButton");
		Assert.Equal("1001", WrapperBase.myAcc?.FBid);
	}

	// Opens the friends strip and visits the friend through the Visit button of their card.
	static void Visit(string id)
	{
		Click("GUID/HUD/Right/Friends/FriendsButton");
		Click(ClickPath(GUID.instance.friendsMenu.friendsContainer.getItems().Single(c => c.friend.FBid == id).vb.gameObject));
		Until(() => !Profile.MyFarm && Profile.loaded && !NetworkProfile.loading);
		Scene.Advance(1);
	}

	// The social quests pay once each when their deed is done.
	[Fact]
	public void SocialQuestsPayOnceEachWhenTheirDeedIsDone() => Online(save =>
	{
		int rubies = Count(PlayerItems.rubyName), reward = Friends.instance.questReward;
		Click("GUID/HUD/Right/FBQuestButton");
		Assert.True(Friends.questWindowVisible());
		// in order only: Like waits for the sign-in
		Click("GUID/FBQuest/Like");
		Assert.Equal(rubies, Count(PlayerItems.rubyName));

		Click("GUID/FBQuest/Login");
		Assert.Equal("1001", WrapperBase.myAcc?.FBid);
		Assert.Contains("1002", Friends.instance.friends.Keys);
		Assert.StartsWith("missed", Commands.Run("click GUID/FBQuest/Login"));
		Click("GUID/FBQuest/Like");
		Assert.Equal(rubies + 2 * reward, Count(PlayerItems.rubyName));
		Assert.True(Scene.Find("GUID/FBQuest/Like/Done").activeSelf);

		// the invite quest pays when an invite goes, not when the window opens
		Click("GUID/FBQuest/Invite");
		Assert.True(GUID.instance.friendsWindow.visible);
		Assert.Equal(rubies + 2 * reward, Count(PlayerItems.rubyName));
		Click("GUID/Invite/List/Grid 0/ReqFriendItem(Clone)");
		Click("GUID/Invite/Send");
		Assert.Equal(rubies + 3 * reward, Count(PlayerItems.rubyName));
		Click("GUID/Invite/List/Grid 0/ReqFriendItem(Clone)[1]");
		Click("GUID/Invite/Send");
		Assert.Equal(rubies + 3 * reward, Count(PlayerItems.rubyName));

		Click("GUID/Invite/Close");
		Click("GUID/HUD/Right/FBQuestButton");
		Assert.All(new[] { "Login", "Like", "Invite" }, q => Assert.True(Scene.Find("GUID/FBQuest/" + q + "/Done").activeSelf));
	}, false);

	// The strip lists the friends; Visit shows a friend's farm until Home.
	[Fact]
	public void StripListsFriendsAndVisitShowsTheirFarmUntilHome() => Online(save =>
	{
		SignIn();
		string[] own = Farm();
		Click("GUID/HUD/Right/Friends/FriendsButton");
		Assert.True(GUID.instance.friendsMenu.visible);
		Assert.Equal(0f, Scene.Find("GUID/HUD/Right/Friends").transform.localPosition.y);
		Assert.Equal(new[] { ("1002", "Anna", "7"), ("1003", "Ben", "4"), ("farmer", "Farmer", "1") },
			GUID.instance.friendsMenu.friendsContainer.getItems().Select(c => (c.friend.FBid, c.nm.text, c.level.text)));

		// a second tap closes the strip
		Click("GUID/HUD/Right/Friends/FriendsButton");
		Assert.False(GUID.instance.friendsMenu.gameObject.activeSelf);
		Assert.True(Scene.Find("GUID/HUD/Right/Friends").transform.localPosition.y < 0);

		Visit("1002");
		Assert.Contains("anna-bakery", Farm());
		Assert.Same(Friends.instance.friends["1002"], Profile.curFriend);
		Assert.Equal("but_ico_home", DragButton.instance.sprite.spriteName);

		Click("GUID/HUD/Right/ShopPanel/ShopButton");
		Scene.Advance(1);
		Assert.True(Profile.MyFarm);
		Assert.Equal(own, Farm());
		Assert.Equal("but_ico_shop", DragButton.instance.sprite.spriteName);
	}, true);

	// Help on a friend's farm pays once per building and counts down the clicks.
	[Fact]
	public void HelpOnAFriendsFarmPaysItsDropsOnceAndTheCoinsStayHome() => Online(save =>
	{
		SignIn();
		Visit("1002");
		int coins = Count("coin");
		Assert.Equal("5", Scene.Find("GUID/HUD/Left/Quests/Lost/Label").GetComponent<UILabel>().text);

		Commands.Run("tap anna-bakery");
		int paid = Count("coin") - coins;
		Assert.InRange(paid, 5, 10);
		Assert.Equal("4", Scene.Find("GUID/HUD/Left/Quests/Lost/Label").GetComponent<UILabel>().text);
		Commands.Run("tap anna-bakery");
		Assert.Equal(coins + paid, Count("coin"));
		Commands.Run("tap anna-feed_mill");
		Assert.Equal("3", Scene.Find("GUID/HUD/Left/Quests/Lost/Label").GetComponent<UILabel>().text);
		int earned = Count("coin") - coins;

		Click("GUID/HUD/Right/ShopPanel/ShopButton");
		Scene.Advance(1);
		Assert.True(Profile.MyFarm);
		Assert.Equal(coins + earned, Count("coin"));
	}, true);

	// The invite window sends the marked friends, once each.
	[Fact]
	public void InviteSendsTheMarkedFriendsOnceEach() => Online(save =>
	{
		SignIn();
		Click("GUID/HUD/Right/Friends/FriendsButton");
		Click("GUID/FriendsMenu/Invite");
		Assert.True(GUID.instance.friendsWindow.visible);
		Assert.Equal(new[] { "Cora White", "Dan Black" }, GUID.instance.friendsWindow.GetComponentsInChildren<ReqFriendItem>().Select(r => r.fName.text));

		// Send with nobody marked says so
		Click("GUID/Invite/Send");
		Assert.Equal("Not enough friends yet", Scene.Find("GUID/TerrainBuy/Text").GetComponent<UILabel>().text);
		Assert.DoesNotContain(Friends.instance.friends.Values, f => f.inviteState == friendInviteState.SENT);
		Click("GUID/TerrainBuy/CloseButton");

		Click("GUID/HUD/Right/Friends/FriendsButton");
		Click("GUID/FriendsMenu/Invite");
		Click("GUID/Invite/List/Grid 0/ReqFriendItem(Clone)");
		Click("GUID/Invite/Send");
		Assert.Equal(friendInviteState.SENT, Friends.instance.friends["1004"].inviteState);
		Assert.Equal(friendInviteState.NONE, Friends.instance.friends["1005"].inviteState);

		// the list opens again with the friends still to invite
		Click("GUID/Invite/Close");
		Click("GUID/HUD/Right/Friends/FriendsButton");
		Click("GUID/FriendsMenu/Invite");
		Assert.Equal(new[] { "Dan Black" }, GUID.instance.friendsWindow.GetComponentsInChildren<ReqFriendItem>().Select(r => r.fName.text));
		Click("GUID/Invite/MarkAll");
		Click("GUID/Invite/Send");
		Assert.Equal(friendInviteState.SENT, Friends.instance.friends["1005"].inviteState);
	}, true);

	// The mailbox lists the gifts and each is claimed once.
	[Fact]
	public void GiftsAreListedAndEachClaimedOnce() => Online(save =>
	{
		// the account's gifts as shipped: a coin gift, three wheat, and a code this game does not know
		File.Copy(Path.Combine(server.Root, "stubs", "server", "data", "gifts", "1001.txt"), Path.Combine(server.Data, "gifts", "1001.txt"), true);
		SignIn();
		int coins = Count("coin"), wheat = Count("wheat");
		Commands.Run("tap mailbox");
		Until(() => Gifts.instance.gottenGifts.Count > 0);
		Assert.Equal(2, GUID.instance.presents.itemsContainer.getItems().Count);
		Assert.Equal("full", Gifts.mailBoxObject.currentState.name);
		Assert.Equal("Anna Brown", GUID.instance.presents.itemsContainer.getItems()[0].nick.text);

		Click(ClickPath(GUID.instance.presents.itemsContainer.getItems()[0].gameObject) + "/PresentOk");
		Assert.Equal(coins + 5, Count("coin"));
		Assert.False(GUID.instance.presents.visible);
		Commands.Run("tap mailbox");
		Assert.Single(GUID.instance.presents.itemsContainer.getItems());
		Click(ClickPath(GUID.instance.presents.itemsContainer.getItems()[0].gameObject) + "/PresentOk");
		Assert.Equal((coins + 5, wheat + 3), (Count("coin"), Count("wheat")));
		Assert.Equal("empty", Gifts.mailBoxObject.currentState.name);

		Commands.Run("quit");
		Play.Load(save, server.Url);
		Until(() => false);
		Assert.Empty(Gifts.instance.gottenGifts);
		Assert.Equal((coins + 5, wheat + 3), (Count("coin"), Count("wheat")));
	}, true);

	// A new player who signs in through the settings may load the server's farm.
	[Fact]
	public void ANewPlayerWhoSignsInMayLoadTheServersFarm() => Online(save =>
	{
		string[] local = Farm();
		SignIn();
		Until(() => GUID.instance.rateWnd.visible);
		Assert.Equal("Your farm was found on the server. Load it?", GUID.instance.rateWnd.text.text);
		// declined: the local farm stays
		Click("GUID/Rate/CloseButton");
		Until(() => false);
		Assert.False(GUID.instance.rateWnd.visible);
		Assert.Equal(local, Farm());
		Assert.Equal(1, Player.instance.level);

		// a zipped copy without the farm restores nothing, and the loader goes again
		string zip = Path.Combine(server.Data, "profiles", "1001.zip");
		System.IO.Compression.ZipFile.Open(zip, System.IO.Compression.ZipArchiveMode.Create).Dispose();
		SignIn();
		Until(() => GUID.instance.rateWnd.visible);
		Click("GUID/Rate/OkButton");
		Until(() => false);
		File.Delete(zip);
		Assert.False(Mage.instance.loader.gameObject.activeSelf);
		Assert.Equal(local, Farm());

		SignIn();
		Until(() => GUID.instance.rateWnd.visible);
		Click("GUID/Rate/OkButton");
		Until(() => Player.instance.level == 5 && Profile.loaded && !NetworkProfile.loading);
		Action restored = () =>
		{
			Assert.Equal(5, Player.instance.level);
			Assert.Equal((1500, 12), (Count("coin"), Count(PlayerItems.rubyName)));
			Assert.Contains("sam-bakery", Farm());
			Assert.Equal(2, GUID.instance.Car.carLevel);
			Assert.Equal("ruby", Assert.Single(Gifts.instance.gottenGifts).name);
			Assert.False(Traning.Active);
		};
		restored();
		Assert.Equal("full", Gifts.mailBoxObject.currentState.name);

		Play.Restart(save);
		restored();
	}, false);
}
