// Stand-in for the JSONObject library: a JSON value tree that parses and prints real JSON.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();
	public string str;
	public float n;
	public bool b;

	public JSONObject()
	{
	}

	public JSONObject(Type t)
	{
		type = t;
	}

	JSONObject(bool v)
	{
		type = Type.BOOL;
		b = v;
	}

	JSONObject(float v)
	{
		type = Type.NUMBER;
		n = v;
	}

	// "" and null give an empty object; text that is no JSON gives a NULL value.
	public JSONObject(string json)
	{
		if (string.IsNullOrEmpty(json))
		{
			type = Type.OBJECT;
			return;
		}
		JsonDocument doc = Prime31.Json.Parse(json);
		if (doc == null)
			return;
		using (doc)
			Fill(doc.RootElement);
	}

	JSONObject(JsonElement e)
	{
		Fill(e);
	}

	void Fill(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				type = Type.OBJECT;
				foreach (JsonProperty p in e.EnumerateObject())
				{
					keys.Add(p.Name);
					list.Add(new JSONObject(p.Value));
				}
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				foreach (JsonElement i in e.EnumerateArray())
					list.Add(new JSONObject(i));
				break;
			case JsonValueKind.String:
				type = Type.STRING;
				str = e.GetString();
				break;
			case JsonValueKind.Number:
				type = Type.NUMBER;
				n = (float)e.GetDouble();
				break;
			case JsonValueKind.True:
			case JsonValueKind.False:
				type = Type.BOOL;
				b = e.GetBoolean();
				break;
		}
	}

	public JSONObject this[int index]
	{
		get { return list[index]; }
	}

	public void Add(JSONObject obj)
	{
		if (type == Type.NULL)
			type = Type.ARRAY;
		list.Add(obj);
	}

	public void AddField(string name, JSONObject obj)
	{
		if (type == Type.NULL)
			type = Type.OBJECT;
		keys.Add(name);
		list.Add(obj);
	}

	public void AddField(string name, string val)
	{
		AddField(name, new JSONObject { type = Type.STRING, str = val });
	}

	public void AddField(string name, float val)
	{
		AddField(name, new JSONObject(val));
	}

	public void AddField(string name, int val)
	{
		AddField(name, new JSONObject((float)val));
	}

	public void AddField(string name, bool val)
	{
		AddField(name, new JSONObject(val));
	}

	public bool HasField(string name)
	{
		return type == Type.OBJECT && keys.Contains(name);
	}

	// null when the field is absent.
	public JSONObject GetField(string name)
	{
		int i = type == Type.OBJECT ? keys.IndexOf(name) : -1;
		return i < 0 ? null : list[i];
	}

	// The field, or fallback when it is absent.
	public JSONObject GetField(string name, JSONObject fallback)
	{
		return GetField(name) ?? fallback;
	}

	public string print()
	{
		StringBuilder sb = new StringBuilder();
		Print(sb);
		return sb.ToString();
	}

	void Print(StringBuilder sb)
	{
		switch (type)
		{
			case Type.STRING:
				Prime31.Json.Quote(sb, str);
				break;
			case Type.NUMBER:
				sb.Append(n.ToString(CultureInfo.InvariantCulture));
				break;
			case Type.BOOL:
				sb.Append(b ? "true" : "false");
				break;
			case Type.OBJECT:
			case Type.ARRAY:
				sb.Append(type == Type.OBJECT ? '{' : '[');
				for (int i = 0; i < list.Count; i++)
				{
					if (i > 0)
						sb.Append(',');
					if (type == Type.OBJECT)
					{
						Prime31.Json.Quote(sb, keys[i]);
						sb.Append(':');
					}
					if (list[i] == null)
						sb.Append("null");
					else
						list[i].Print(sb);
				}
				sb.Append(type == Type.OBJECT ? '}' : ']');
				break;
			default:
				sb.Append("null");
				break;
		}
	}

	public override string ToString()
	{
		return print();
	}
}
