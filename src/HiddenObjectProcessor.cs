using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The hidden-object game: pieces lie about the farm, a tap on one puts it among the player's
/// items, and a full set of a recipe's pieces is traded for one of the recipe's item. The
/// settings are in Resources/hidden.txt ("count" pieces laid at a time, inside "area" = min x,
/// min z, max x, max z); the pieces on the field are saved in SerializedData.
/// </summary>
public class HiddenObjectProcessor : MonoBehaviour
{
	public static HiddenObjectProcessor instance;
	public static string SerializedData = string.Empty;
	// Template of a piece: a hiddenGameObject with its sprite and tween.
	public hiddenGameObject prefab;
	// A tap counts on a piece when it falls within this many pixels of it on both axes.
	public float hitSize = 40f;

	List<hiddenGameObject> pieces = new List<hiddenGameObject>();
	HORecipe[] recipes;
	int count;
	float[] area = new float[4];
	bool shown = true;

	void Awake()
	{
		instance = this;
		JSONObject data = new JSONObject(((TextAsset)Resources.Load("hidden", typeof(TextAsset))).text);
		count = (int)data.GetField("count").n;
		for (int i = 0; i < 4; i++)
			area[i] = data.GetField("area")[i].n;
		List<JSONObject> list = data.GetField("recipes").list;
		recipes = new HORecipe[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			recipes[i] = new HORecipe();
			recipes[i].name = list[i].GetField("name").str;
			List<JSONObject> ings = list[i].GetField("ingridients").list;
			recipes[i].ingridients = new ItemPrice[ings.Count];
			for (int j = 0; j < ings.Count; j++)
				recipes[i].ingridients[j] = new ItemPrice(ings[j]);
		}
	}

	public void Show()
	{
		setShown(true);
	}

	public void Hide()
	{
		setShown(false);
	}

	void setShown(bool value)
	{
		shown = value;
		foreach (hiddenGameObject p in pieces)
			p.gameObject.SetActive(value);
	}

	/// <summary>
	/// Lays the pieces out again: with restore the saved ones come back; new pieces are laid when
	/// none are left, or always with force.
	/// </summary>
	public void reGenerate(bool restore, bool force)
	{
		foreach (hiddenGameObject p in pieces)
			Destroy(p.gameObject);
		pieces.Clear();
		if (restore && !force && !string.IsNullOrEmpty(SerializedData))
		{
			foreach (JSONObject o in new JSONObject(SerializedData).list)
				add(o.GetField("item").str, new Vector3(o.GetField("x").n, 0f, o.GetField("z").n));
		}
		if (pieces.Count == 0)
		{
			for (int i = 0; i < count; i++)
			{
				HORecipe r = recipes[Random.Range(0, recipes.Length)];
				add(r.ingridients[Random.Range(0, r.ingridients.Length)].typeName,
					new Vector3(Random.Range(area[0], area[2]), 0f, Random.Range(area[1], area[3])));
			}
		}
		save();
	}

	void add(string item, Vector3 pos)
	{
		hiddenGameObject p = Instantiate(prefab) as hiddenGameObject;
		p.transform.parent = transform;
		p.transform.position = pos;
		p.name = item;
		p.spriteName = item;
		p.gameObject.SetActive(shown);
		pieces.Add(p);
	}

	/// <summary>
	/// Takes the tap at the pointer if it falls on a shown piece: the piece goes to the items and
	/// a completed recipe is traded.
	/// </summary>
	public static bool hit()
	{
		foreach (hiddenGameObject p in instance.pieces)
		{
			Vector3 s = Camera.main.WorldToScreenPoint(p.transform.position);
			if (p.gameObject.activeSelf && Mathf.Abs(s.x - Input.mousePosition.x) < instance.hitSize &&
				Mathf.Abs(s.y - Input.mousePosition.y) < instance.hitSize)
			{
				instance.pieces.Remove(p);
				PlayerItems.AddItem(p.name, 1, p.gameObject);
				p.kill();
				instance.trade(p.gameObject);
				instance.save();
				return true;
			}
		}
		return false;
	}

	void trade(GameObject from)
	{
		foreach (HORecipe r in recipes)
		{
			if (!PlayerItems.Enought(r.ingridients))
				continue;
			foreach (ItemPrice i in r.ingridients)
				PlayerItems.RemoveItem(i.typeName, i.count, null, "hidden");
			PlayerItems.AddItem(r.name, 1, from);
		}
	}

	void save()
	{
		JSONObject data = new JSONObject(JSONObject.Type.ARRAY);
		foreach (hiddenGameObject p in pieces)
		{
			JSONObject o = new JSONObject(JSONObject.Type.OBJECT);
			o.AddField("item", p.name);
			o.AddField("x", p.transform.position.x);
			o.AddField("z", p.transform.position.z);
			data.Add(o);
		}
		SerializedData = data.print();
	}
}
