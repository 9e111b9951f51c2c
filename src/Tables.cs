using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Raw text tables from Resources, one row a line; read once and kept.
/// </summary>
public class Tables
{
	public class Table
	{
		public string[] lines;
	}

	static Dictionary<string, Table> tables = new Dictionary<string, Table>();

	public static void Load()
	{
		tables.Clear();
		GetTable("quest");
		GetTable("shop");
	}

	public static Table GetTable(string name)
	{
		if (!tables.ContainsKey(name))
		{
			Table t = new Table();
			t.lines = ((TextAsset)Resources.Load(name, typeof(TextAsset))).text.Replace("\r", string.Empty).Split('\n');
			tables[name] = t;
		}
		return tables[name];
	}

	/// <summary>
	/// A table of "KEY<TAB>value" lines as a dictionary; keys ignore case.
	/// </summary>
	public static Dictionary<string, string> GetPairs(string name)
	{
		Dictionary<string, string> res = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		foreach (string l in GetTable(name).lines)
		{
			int tab = l.IndexOf('\t');
			if (tab > 0)
				res[l.Substring(0, tab)] = l.Substring(tab + 1);
		}
		return res;
	}
}
