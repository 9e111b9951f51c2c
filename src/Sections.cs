using UnityEngine;

/// <summary>
/// The town quarters (Section children) and the saved state of their buildings, as Terrains is
/// for the farm land.
/// </summary>
public class Sections : MonoBehaviour
{
	public static Sections instance;
	// Needs saving.
	public static bool changed;

	static string data = string.Empty;
	static bool loaded;

	/// <summary>
	/// The "sections" profile part; once loadData has run it is read from the quarters themselves.
	/// </summary>
	public static string SerializedObjects
	{
		get
		{
			if (loaded)
			{
				JSONObject output = new JSONObject(JSONObject.Type.ARRAY);
				foreach (Section s in instance.GetComponentsInChildren<Section>(true))
					output.Add(s.Serialize());
				data = output.print();
				changed = false;
			}
			return data;
		}
		set
		{
			data = value;
			loaded = false;
		}
	}

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Entries with an unknown sectionNumber are skipped.
	/// </summary>
	public void loadData()
	{
		Section[] sections = GetComponentsInChildren<Section>(true);
		foreach (JSONObject obj in new JSONObject(data).list)
		{
			int number = (int)obj.GetField("sectionNumber").n;
			foreach (Section s in sections)
			{
				if (s.sectionNumber == number)
				{
					s.loadData(obj);
					break;
				}
			}
		}
		loaded = true;
	}
}
