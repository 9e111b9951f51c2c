using UnityEngine;

/// <summary>
/// Level, experience and the daily-bonus and rate flags. Sits above the entities' parent, so
/// GetComponentsInChildren finds every entity.
/// </summary>
public class Player : MonoBehaviour
{
	public static Player instance;
	public int level = 1;
	public int experience = 0;
	public string serializedProfile = string.Empty;
	public string rateURL = "market://details";

	public static event PlayerHandler ExperienceChangeEvent;
	public static event PlayerHandler LevelUpEvent;

	public static int BonusDayNo = 0;
	public static string lastBonusDay = string.Empty;
	public static bool needLike = true;
	// Clocks.time when the profile was made and when the current level was reached.
	public static long created;
	public static long levelTime;

	void Awake()
	{
		instance = this;
	}

	public static void Unserialize()
	{
		JSONObject data = new JSONObject(instance.serializedProfile);
		instance.experience = data.HasField("experience") ? (int)data.GetField("experience").n : 0;
		instance.level = PlayerExperience.GetLevel(instance.experience);
		BonusDayNo = data.HasField("bonusDay") ? (int)data.GetField("bonusDay").n : 0;
		lastBonusDay = data.HasField("lastBonusDay") ? data.GetField("lastBonusDay").str : string.Empty;
		needLike = !data.HasField("needLike") || data.GetField("needLike").b;
		created = data.HasField("created") ? long.Parse(data.GetField("created").str) : Clocks.time;
		levelTime = data.HasField("levelTime") ? long.Parse(data.GetField("levelTime").str) : Clocks.time;
		if (ExperienceChangeEvent != null)
			ExperienceChangeEvent();
	}

	public static string Serialize()
	{
		JSONObject data = new JSONObject(JSONObject.Type.OBJECT);
		data.AddField("experience", instance.experience);
		data.AddField("bonusDay", BonusDayNo);
		data.AddField("lastBonusDay", lastBonusDay);
		data.AddField("needLike", needLike);
		data.AddField("created", created.ToString());
		data.AddField("levelTime", levelTime.ToString());
		instance.serializedProfile = data.print();
		return instance.serializedProfile;
	}

	/// <summary>
	/// The level follows the experience through the level table; a new level opens the level-up
	/// window, which pays the level's bonus.
	/// </summary>
	public static void AddExperience(int n)
	{
		instance.experience += n;
		int newLevel = PlayerExperience.GetLevel(instance.experience);
		bool up = newLevel > instance.level;
		if (up)
		{
			instance.level = newLevel;
			levelTime = Clocks.time;
		}
		if (ExperienceChangeEvent != null)
			ExperienceChangeEvent();
		if (up)
		{
			if (LevelUpEvent != null)
				LevelUpEvent();
			BGObjects.resetSmoke();
			GUID.instance.showLevelUp();
		}
	}

	/// <summary>
	/// The level-up window has closed and paid its bonus: keep it saved.
	/// </summary>
	public static void wasLevelUp()
	{
		Profile.instance.saveNow(true, false, "levelUp");
	}

	public void doRate()
	{
		needLike = false;
		Application.OpenURL(rateURL);
	}
}
