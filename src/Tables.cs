using UnityEngine;
using System;
using System.Collections;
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
	/// The rows of a tab-separated table; the row whose first cell is header fills index with the
	/// column numbers of its titles instead. Rows with an empty first cell are skipped.
	/// </summary>
	public static IEnumerable<string[]> Rows(string name, string header, Hashtable index)
	{
		foreach (string line in GetTable(name).lines)
		{
			string[] row = line.Split('\t');
			if (row[0] == string.Empty)
				continue;
			if (row[0] == header)
			{
				for (int i = 0; i < row.Length; i++)
					index[row[i]] = i;
			}
			else
				yield return row;
		}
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
