/*
 * Loads the tab-separated shop table into a static ShopType array and answers queries over it.
 * Load must run first, because the other methods iterate types. getTypes picks one row per name on
 * a page, based on how well its conditions fit the player's counts. nowAvail reports what a given
 * level newly unlocks.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Why a shop row is unavailable: the kind of failure, the entity name for a missing requirement,
/// and the bound shown to the player.
/// </summary>
public class disableType {
	public disType type;
	public string name;
	public int count;
}




public class ShopTable : TableBase {
	
	/// <summary>
	/// Filled by Load in table order and null until then.
	/// </summary>
	public static ShopType[] types;
	
	static string pageTag = "page:";
	/// <summary>
	/// Set to the first page header seen, and only while it is empty, so a second Load keeps the
	/// earlier value.
	/// </summary>
	public static string startPage = string.Empty;

	/// <summary>
	/// Maps each name whose level requirement is exactly pLevel to how many more units the row
	/// allows beyond the next lower row of that name, or 0 if there is none. Example: maxCount 5
	/// with a lower row at 3 gives 2.
	/// </summary>
	public static Dictionary<string,int> nowAvail(int pLevel) {
		Dictionary<string,int> result = new Dictionary<string, int>();
		foreach (var item in types) {
			if (item.minLevel() == pLevel)
				if (item.ExMaxCount() == 0) {
					result[item.name] = 0;
				} else {
					result[item.name] = item.maxCount - item.ExMaxCount();
				}
		}
		
		return result;
	} 
	

	/// <summary>
	/// A missing name counts as 0, the same way checkConditions treats missing keys.
	/// </summary>
	public static int getCount(Dictionary<string,int> pParams, string pName) {
		if (!pParams.ContainsKey(pName))
			return 0;
		return pParams[pName];
	}



	public static Dictionary<string,ShopType> getTypes(Dictionary<string,int> pParams, string pPage) {
		var resultTypes = new Dictionary<string,ShopType>();
		
		// Writes the player's level into the caller's dictionary so LEVEL conditions can read it;
		// the caller then also sees the added key.
		pParams["LEVEL"] = Player.instance.level;
		

		foreach (var item in types) {
			if (item.page != pPage)
				continue;

			// Rows are grouped by trimmed upper-case name, matching the keys checkConditions uses.
			var keyName = item.name.ToUpper().Trim();
			// Besides returning the reason, checkConditions refreshes count and maxCount on this
			// row.
			var disabled = item.checkConditions(pParams);
			// The first row of a name is kept. A later row replaces it only while the kept row is
			// disabled, and then only if the new row passes, or fails only on level while the kept
			// row fails for another reason.
			if ((!resultTypes.ContainsKey(keyName)) || (resultTypes[keyName].disabled!=null))
			{
				if (!resultTypes.ContainsKey(keyName)) {
					resultTypes[keyName] = item;
					item.disabled = disabled;
				}
				else if ((disabled == null) || ((disabled.type == disType.NEEDLEVEL) && (resultTypes[keyName].disabled.type != disType.NEEDLEVEL))) {
					resultTypes[keyName] = item;
					item.disabled = disabled;
				}
			}
		}
		
		return resultTypes;
	}
	
	
	static public void Load() {
		
		string cPage = string.Empty;
		
		ArrayList aTypes = new ArrayList();
		
		var t = Tables.GetTable("shop");
		aTypes.Clear();
		var names = new Hashtable();
		
		// Blank keys are skipped, the "name" row maps column headers to indices, "page:" rows
		// start a new page, and every other row becomes a shop type on the current page.
		foreach (var l in t.lines) {
			var row = l.Split('\t');

			var key = row[0];
			if (key == string.Empty)
				continue;
			
			
			if (key == "name") {
				
				for (int i = 0; i < row.Length; i++) {
					
					
					// The header row must come before any data row, since data rows look up
					// columns here; a repeated header makes Hashtable.Add throw.
					names.Add(row[i], i);
				}
				
			} else {
				// Example: the key "page: tools" yields the page "tools".
				var pagePos = key.IndexOf(pageTag);
				if (pagePos > -1) {
					pagePos += pageTag.Length;
					cPage = key.Substring(pagePos,key.Length-pagePos).Trim();
					if (startPage==string.Empty)
						startPage = cPage;
				} else {
					var type = new ShopType();
					type.name = key;
					type.page = cPage;
					type.price = GetCell(row,names["price"],"");

					type.init(GetCell(row,names["condition"],string.Empty));
					
					aTypes.Add(type);
				}
			}
		}
		
		// Copies the list into a typed array for the static queries.
		types = new ShopType[aTypes.Count];
		
		for (int i= 0; i<aTypes.Count;i++) {
			types[i] = (aTypes[i] as ShopType);
		}

	}
}
