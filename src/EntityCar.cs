using UnityEngine;

/// <summary>
/// The delivery truck, a fixed object kept out of the farm save (its data is the "car" part,
/// serializedCar). A trip goes IDLE -> DELIVER -> RETURN -> IDLE over Clocks.time; each leg
/// takes tripTime seconds, shortened by the truck level.
/// </summary>
public class EntityCar : EntityHouse
{
	public static string serializedCar;

	public int carLevel;
	public carLevelData[] carLevelsData = new carLevelData[]
	{
		new carLevelData { cost = 500, currItemName = "coin" }, new carLevelData { cost = 1500, currItemName = "coin" },
		new carLevelData { cost = 10, currItemName = "ruby" }, new carLevelData { cost = 5000, currItemName = "coin" },
		new carLevelData { cost = 25, currItemName = "ruby" }
	};
	public int tripTime = 600;
	public string specialDrop = "ruby";
	public carStateEnum carState = carStateEnum.IDLE;

	QuestType quest;
	carDestEnum mode;
	long legEnd;

	public override void AfterWake()
	{
		WhoAmI = EntityTypes.CAR;
	}

	public override void AttachToParent()
	{
	}

	public float GetSpeedPercentAddition(int lvl)
	{
		return lvl * 0.1f;
	}

	public float GetSpecialDropChance(int lvl)
	{
		return (lvl + 1) * 0.05f;
	}

	public string GetNextCarName()
	{
		return "car_" + Mathf.Min(carLevel + 1, carLevelsData.Length);
	}

	public void LevelUp()
	{
		carLevelData price = carLevelsData[carLevel];
		if (PlayerItems.RemoveItem(price.currItemName, price.cost, gameObject, "carUpgrade"))
		{
			carLevel++;
			save();
		}
		else
		{
			GUID.instance.notEnought(price.currItemName, price.cost - PlayerItems.itemCount(price.currItemName), "Car upgrade");
		}
	}

	long legTime()
	{
		return (long)(tripTime / (1f + GetSpeedPercentAddition(carLevel)));
	}

	/// <summary>
	/// A SIMPLE order is paid when the truck reaches its buyer; goods for a town shop
	/// (SHOP_PRODUCT) are paid by the shop when its sale ends.
	/// </summary>
	public void setQuest(QuestType q, carDestEnum pMode = carDestEnum.SIMPLE)
	{
		quest = q;
		mode = pMode;
		carState = carStateEnum.DELIVER;
		legEnd = Clocks.time + legTime();
		save();
	}

	void Update()
	{
		if (carState == carStateEnum.IDLE || Clocks.time < legEnd)
		{
			return;
		}
		if (carState == carStateEnum.DELIVER)
		{
			if (mode == carDestEnum.SIMPLE)
			{
				foreach (QuestItem item in quest.rewardItems)
				{
					dropItem(item.itemName, item.count, "car");
				}
				if (Random.value < GetSpecialDropChance(carLevel))
				{
					dropItem(specialDrop, 1, "car special");
				}
			}
			carState = carStateEnum.RETURN;
			legEnd = Clocks.time + legTime();
			save();
		}
		else
		{
			makeIdle();
		}
	}

	public void makeIdle()
	{
		carState = carStateEnum.IDLE;
		quest = null;
		save();
	}

	void save()
	{
		JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
		data.AddField("level", carLevel);
		data.AddField("state", (int)carState);
		data.AddField("mode", (int)mode);
		data.AddField("legEnd", legEnd.ToString());
		if (quest != null)
		{
			data.AddField("quest", quest.serialize());
		}
		serializedCar = data.print();
	}

	public static void Unserialize()
	{
		EntityCar car = GUID.instance.Car;
		if (string.IsNullOrEmpty(serializedCar))
		{
			return;
		}
		JSONObject data = new JSONObject(serializedCar);
		car.carLevel = (int)data.GetField("level").n;
		car.carState = (carStateEnum)(int)data.GetField("state").n;
		car.mode = (carDestEnum)(int)data.GetField("mode").n;
		car.legEnd = long.Parse(data.GetField("legEnd").str);
		car.quest = data.HasField("quest") ? new QuestType(data.GetField("quest")) : null;
	}

	public override void OnClick()
	{
		GUID.instance.carWindow.visible = true;
	}
}
