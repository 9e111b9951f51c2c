using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Texts by key from Resources/lang_CODE.txt ("KEY<TAB>text" lines). %1 and %2 in a text take the
/// parameters; {0}/{1} are left for callers that pass the text to string.Format.
/// </summary>
public class Language
{
	public static string code = "en";
	static Dictionary<string, string> texts = Tables.GetPairs("lang_" + code);

	/// <summary>
	/// Loads the "lang" profile part: the language code, "" for the default.
	/// </summary>
	public static void doLoad(string data)
	{
		if (!string.IsNullOrEmpty(data))
			code = data;
		texts = Tables.GetPairs("lang_" + code);
	}

	public static string GetValue(string key, string p1 = "", string p2 = "")
	{
		string text;
		if (!texts.TryGetValue(key, out text))
			return key;
		return text.Replace("\\n", "\n").Replace("%1", p1).Replace("%2", p2);
	}
}
