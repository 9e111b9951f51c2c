// Stand-in for the Prime31 plug-in's JSON helper (Prime31.Json, Prime31.JsonObject) and the P31RestKit namespace.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace Prime31
{
	// A decoded JSON object: keys in document order.
	public class JsonObject : Dictionary<string, object>
	{
	}

	public static class Json
	{
		static readonly JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

		// Objects become JsonObject, arrays List<object>, numbers double; null when the text is no JSON.
		public static object decode(string json)
		{
			JsonDocument doc = Parse(json);
			if (doc == null)
				return null;
			using (doc)
				return ToObject(doc.RootElement);
		}

		public static string encode(object obj)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, obj);
			return sb.ToString();
		}

		// Shared with JSONObject: null when the text does not parse.
		internal static JsonDocument Parse(string json)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			try
			{
				return JsonDocument.Parse(json, options);
			}
			catch (JsonException e)
			{
				UnityEngine.Debug.Log("JSON parse error: " + e.Message);
				return null;
			}
		}

		static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JsonObject o = new JsonObject();
					foreach (JsonProperty p in e.EnumerateObject())
						o[p.Name] = ToObject(p.Value);
					return o;
				case JsonValueKind.Array:
					List<object> l = new List<object>();
					foreach (JsonElement i in e.EnumerateArray())
						l.Add(ToObject(i));
					return l;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		static void Write(StringBuilder sb, object v)
		{
			if (v == null)
				sb.Append("null");
			else if (v is string s)
				Quote(sb, s);
			else if (v is bool b)
				sb.Append(b ? "true" : "false");
			else if (v is IDictionary d)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry en in d)
				{
					if (!first) sb.Append(',');
					first = false;
					Quote(sb, en.Key.ToString());
					sb.Append(':');
					Write(sb, en.Value);
				}
				sb.Append('}');
			}
			else if (v is IEnumerable list)
			{
				sb.Append('[');
				bool first = true;
				foreach (object i in list)
				{
					if (!first) sb.Append(',');
					first = false;
					Write(sb, i);
				}
				sb.Append(']');
			}
			else if (!(v is System.Enum) && System.Type.GetTypeCode(v.GetType()) >= System.TypeCode.SByte && System.Type.GetTypeCode(v.GetType()) <= System.TypeCode.Decimal)
				sb.Append(((System.IConvertible)v).ToString(CultureInfo.InvariantCulture));
			else
				Quote(sb, v.ToString());
		}

		internal static void Quote(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char ch in s ?? string.Empty)
			{
				switch (ch)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (ch < ' ')
							sb.Append("\\u").Append(((int)ch).ToString("x4"));
						else
							sb.Append(ch);
						break;
				}
			}
			sb.Append('"');
		}
	}
}

namespace P31RestKit
{
}
