using UnityEngine;

/// <summary>
/// The storehouse, a fixed building kept out of the farm save: its capacity travels in the
/// "store" part (Serialized). Coin, ruby, experience and tools take no room.
/// </summary>
public class EntityStorage : EntityHouse
{
	public static EntityStorage instance;
	public static string Serialized;

	public int capacity = 100;
	public int capacityStep = 50;
	public int nextCapacity;
	public ItemPrice[] needMaterials = new ItemPrice[] { new ItemPrice(PlayerItems.nailName, 3) };

	public override void AfterWake()
	{
		instance = this;
		WhoAmI = EntityTypes.STORAGE;
	}

	public override void AttachToParent()
	{
	}

	/// <summary>
	/// Reads the saved capacity each time, since a profile restore calls it again.
	/// </summary>
	public override void lounch(bool forcibly = false)
	{
		if (!string.IsNullOrEmpty(Serialized))
		{
			capacity = (int)new JSONObject(Serialized).GetField("capacity").n;
		}
		nextCapacity = capacity + capacityStep;
	}

	static bool takesRoom(string item)
	{
		if (item == PlayerItems.coinName || item == PlayerItems.rubyName || item == PlayerItems.ExperienceName)
		{
			return false;
		}
		ItemType type = Items.GetItemType(item);
		return type != null && type.category != ItemCategory.TOOL;
	}

	public bool canAccommodate(EntityDropItem[] drops)
	{
		int total = PlayerItems.TotalCount;
		foreach (EntityDropItem drop in drops)
		{
			if (takesRoom(drop.itemType))
			{
				total += drop.maxCount;
			}
		}
		return total <= capacity;
	}

	public bool canAccommodate(string item, int count)
	{
		return !takesRoom(item) || PlayerItems.TotalCount + count <= capacity;
	}

	public bool upGrade()
	{
		if (!PlayerItems.Enought(needMaterials))
		{
			return false;
		}
		PlayerItems.pay(needMaterials, gameObject);
		capacity = nextCapacity;
		nextCapacity = capacity + capacityStep;
		JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
		data.AddField("capacity", capacity);
		Serialized = data.print();
		return true;
	}
}
