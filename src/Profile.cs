using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Local save and load of every part of the game through PlayerPrefs, under the same keys as the
/// server copy (NetworkProfile); the server address comes from Resources/settings.txt.
/// </summary>
public class Profile : MonoBehaviour
{
	public static Profile instance;
	public TextAsset defaultEntities;

	public static bool loaded = false;
	public static bool MyFarm = true;
	public static Friend curFriend;
	public static string Server = string.Empty;
	public static string ServerURL = string.Empty;
	// Save format version; a profile restored from the server sets 0.
	public static int gameVersion = 1;

	public static readonly string[] keys = { "entities", "store", "mobs", "terrains", "sections", "items", "FB", "Friends", "quests", "car", "profile", "story", "ho", "flowers", "gift", "ac", "lang" };
	// The parts that show the farm on screen; a friend's farm replaces them while visiting.
	static readonly string[] farmKeys = { "entities", "store", "mobs", "terrains", "sections", "car", "ho", "flowers" };
	const string settingsKey = "settings";
	const string buyedKey = "buyed";
	const string traningKey = "traning";

	void Awake()
	{
		instance = this;
		Dictionary<string, string> settings = Tables.GetPairs("settings");
		Server = settings["server"];
		ServerURL = settings["profile"];
	}

	/// <summary>
	/// Fills every part from the saved profile; a new player gets the default farm a little later.
	/// </summary>
	public static void Load()
	{
		foreach (string key in keys)
			setPart(key, PlayerPrefs.GetString(key));
		SoundControl.instance.serializedSettings = PlayerPrefs.GetString(settingsKey);
		Traning.serialized = PlayerPrefs.GetString(traningKey);
		Mobs.Unserialize();
		EntityStorage.instance.lounch(false);
		if (PlayerEntities.instance.serializedEntities == string.Empty)
			instance.StartCoroutine(Entities.updateEntities());
	}

	static void setPart(string key, string data)
	{
		switch (key)
		{
			case "entities": PlayerEntities.instance.serializedEntities = data; break;
			case "store": EntityStorage.Serialized = data; break;
			case "mobs": Mobs.serializedQuests = data; break;
			case "terrains": Terrains.SerializedObjects = data; break;
			case "sections": Sections.SerializedObjects = data; break;
			case "items": PlayerItems.instance.serializedItems = data; break;
			case "FB": WrapperBase.serializedData = data; break;
			case "Friends": Friends.SerializedData = data; break;
			case "quests": Quests.serializedQuests = data; break;
			case "car": EntityCar.serializedCar = data; break;
			case "profile": Player.instance.serializedProfile = data; break;
			case "story": StoryList.serializedData = data; break;
			case "ho": HiddenObjectProcessor.SerializedData = data; break;
			case "flowers": FlowersProcessor.serialized = data; break;
			case "gift": Gifts.serializedData = data; break;
			case "ac": Achives.UnSerialize(data); break;
			case "lang": Language.doLoad(data); break;
		}
	}

	static string getPart(string key, bool now)
	{
		switch (key)
		{
			case "entities": return PlayerEntities.Serialize();
			case "store": return EntityStorage.Serialized;
			case "mobs": return Mobs.Serialize(false);
			case "terrains": return Terrains.instance.Serialize();
			case "sections": return Sections.SerializedObjects;
			case "items": return PlayerItems.Serialize();
			case "FB": return WrapperBase.serializedData;
			case "Friends": return Friends.SerializedData;
			case "quests": return Quests.serializedQuests;
			case "car": return EntityCar.serializedCar;
			case "profile": return Player.Serialize();
			case "story": return StoryList.serializedData;
			case "ho": return HiddenObjectProcessor.SerializedData;
			case "flowers": return FlowersProcessor.serialized;
			case "gift": return Gifts.Serialize(now);
			case "ac": return Achives.Serialize();
			default: return Language.code; // "lang"
		}
	}

	/// <summary>
	/// Writes every part; while a friend's farm is shown, the own farm's parts keep their saved
	/// copy. pFlag is false at every call.
	/// </summary>
	public void saveNow(bool now, bool pFlag, string reason)
	{
		Debug.Log("save: " + reason);
		foreach (string key in keys)
		{
			if (MyFarm || System.Array.IndexOf(farmKeys, key) < 0)
				PlayerPrefs.SetString(key, getPart(key, now));
		}
		PlayerPrefs.SetString(settingsKey, SoundControl.Serialize());
		PlayerPrefs.SetString(traningKey, Traning.serialized);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Leaves a friend's farm: the own farm comes back from its saved copy.
	/// </summary>
	public void goHome()
	{
		StartCoroutine(doGoHome());
	}

	IEnumerator doGoHome()
	{
		// What was earned on the friend's farm is kept.
		saveNow(true, false, "goHome");
		Mage.instance.loader.show();
		PlayerEntities.destroyNow();
		FlowersProcessor.killAll();
		yield return null;

		MyFarm = true;
		curFriend = null;
		foreach (string key in farmKeys)
			setPart(key, PlayerPrefs.GetString(key));
		Mobs.Unserialize();
		Terrains.instance.doLoadData(new JSONObject(Terrains.SerializedObjects));
		Sections.instance.loadData();
		Entities.LoadEntities(new JSONObject(PlayerEntities.instance.serializedEntities));
		DragButton.instance.init("but_ico_shop");
		Entities.postLoader(WrapperBase.myAcc);
		Control.Enable();
		Game.doGameLoaded();
	}

	/// <summary>
	/// A new player (still in the tutorial) whose account has a profile on the server is offered
	/// to load it.
	/// </summary>
	public void checkNeedTransfer()
	{
		if (Traning.Active && Onliner.isOnline && WrapperBase.myAcc != null)
			StartCoroutine(doCheckTransfer());
	}

	IEnumerator doCheckTransfer()
	{
		WWW w = new WWW(Server + ServerURL + "?id=" + WrapperBase.myAcc.FBid + "&mode=PATH");
		yield return w;
		if (string.IsNullOrEmpty(w.error) && w.text != "-" && w.text != string.Empty)
			GUID.instance.showLoadNetProfileWindow(delegate { NetworkProfile.loadMyProfile(WrapperBase.myAcc); }, null);
	}

	/// <summary>
	/// Remembers a bought pack; the special offer on whose page it is counts as bought too.
	/// </summary>
	public static void addBuy(string sku)
	{
		string b = Buyed() + " " + sku;
		virtualGood good = BankAssets.getGood(sku);
		if (good != null && SpecialOffer.getOffer(good.page) != null)
			b += " " + good.page;
		PlayerPrefs.SetString(buyedKey, b.Trim());
	}

	public static string Buyed()
	{
		return PlayerPrefs.GetString(buyedKey);
	}
}
