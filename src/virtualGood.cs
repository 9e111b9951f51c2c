using System;

/// <summary>
/// One bank pack: its SKU (tag), the bank page it is on ("coin", "ruby" or an offer's name), what
/// it shows and what it credits (bonuses, the bought currency among them).
/// </summary>
public class virtualGood
{
	public string tag;
	public string page;
	public string item;
	public int count;
	public string item2;
	public string count2;
	public string price;
	public string OkPrice;
	public string exPrice;
	// Sticker sprite, "" for none.
	public string icon;
	public virtualBonus[] bonuses;

	/// <summary>
	/// Reads the fields by column name; bonuses are "name:count, name:count".
	/// </summary>
	public void fill(Func<string, string> cell)
	{
		tag = cell("tag");
		page = cell("page");
		item = cell("item");
		int.TryParse(cell("count"), out count);
		item2 = cell("item2");
		count2 = cell("count2");
		price = cell("price");
		OkPrice = cell("OkPrice");
		exPrice = cell("exPrice");
		icon = cell("icon");
		ItemPrice[] b = TableBase.GetPrice(cell("bonuses"));
		bonuses = new virtualBonus[b.Length];
		for (int i = 0; i < b.Length; i++)
			bonuses[i] = new virtualBonus(b[i].typeName, b[i].count);
	}
}
