using System.Collections;
using System.Collections.Generic;
using Prime31;

/// <summary>
/// The in-app catalogue: the packs of the "bank" table, plus those that server offers bring.
/// </summary>
public static class BankAssets
{
	// Picks the build's price texts (MONEY + suffix).
	public static string suffix = string.Empty;
	public static List<virtualGood> virtualGoods = load();

	static List<virtualGood> load()
	{
		List<virtualGood> goods = new List<virtualGood>();
		Hashtable index = new Hashtable();
		foreach (string[] row in Tables.Rows("bank", "tag", index))
		{
			virtualGood g = new virtualGood();
			g.fill(c => TableBase.GetCell(row, index[c]));
			goods.Add(g);
		}
		return goods;
	}

	public static virtualGood getGood(string sku)
	{
		return virtualGoods.Find(g => g.tag == sku);
	}

	/// <summary>
	/// Adds or updates the packs of a server offer (a list of objects keyed like the table).
	/// </summary>
	public static void checkNetBundle(string offerName, object bundles)
	{
		foreach (object o in (List<object>)bundles)
		{
			JsonObject b = (JsonObject)o;
			virtualGood g = getGood(b["tag"].ToString());
			if (g == null)
			{
				g = new virtualGood();
				virtualGoods.Add(g);
			}
			g.fill(c => b.ContainsKey(c) ? b[c].ToString() : string.Empty);
			g.page = offerName;
		}
	}
}
