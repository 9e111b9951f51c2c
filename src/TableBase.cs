/*
 * Reads values from a table row held as a string array: GetCell falls back to a default for a
 * null, out-of-range or empty column, GetInt parses that text, and GetPrice turns comma-separated
 * name:amount pairs into ItemPrices.
 */
using UnityEngine;

public class TableBase : MonoBehaviour {

	public static ItemPrice[] GetPrice(string cell) {
		if (cell == string.Empty) { return new ItemPrice[0]; }
		string[] prices = cell.Split(',');
		ItemPrice[] result = new ItemPrice[prices.Length];

		int i = 0;
		foreach(string p in prices) {
			// Example: "gold:5, gem:2" gives (gold, 5) and (gem, 2).
			string[] k = p.Trim().Split(':');
			result[i] = new ItemPrice(k[0], int.Parse(k[1]));
			i++;
		}
		return result;
	}

	public static string GetCell(string[] row, object column, string defaultValue = "") {
		if (column == null) { return defaultValue; }
		int c = (int)column;
		if (row.Length <= c) { return defaultValue; }
		string result = row[c];
		if (result == string.Empty) { return defaultValue; }
		return result;
	}

	public static int GetInt(string[] row, object column, int defaultValue = 0) {
		string valueString = GetCell(row, column, defaultValue.ToString());
		if (valueString == string.Empty) { return 0; }
		return int.Parse(valueString);
	}
}
