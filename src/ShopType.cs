using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ShopType {
	
	
	/// <summary>
	/// Stands in for "no upper bound" when a range is written open-ended, e.g. "3-".
	/// </summary>
	static public int maxInt = 9999;
	
	
	
	/// <summary>
	/// Parses "a-b" ranges: "5" gives 5..5, "2-7" gives 2..7, "3-" gives 3..maxInt, "" gives 0..0.
	/// Non-numeric parts throw FormatException.
	/// </summary>
	public static void parceRange(string range,out int left, out int right) {
		left = 0; right = 0;
		var parsed = range.Trim().Split('-');
		if ((parsed.Length > 0) && (parsed[0].Trim() != string.Empty))
			left = int.Parse(parsed[0]);
		
		if (parsed.Length > 1) {
			if (parsed[1].Trim() == string.Empty)
				right = maxInt;
			else
				right = int.Parse(parsed[1]);
		} else {
			right  = left;
		}
		
		
	}

	public string name;
	public string page;
	public int count;
	public string price; //  cost:1-2
	public disableType disabled;
	public int maxCount = 1;

	Dictionary<string,Vector2> myConditions = new Dictionary<string , Vector2>(); 

	ItemType itemType;
	int exMaxCount = -1;

	
	public ItemType GetItemType(){
		if (itemType == null)
			itemType = Items.GetItemType(name);
		return itemType;
	}
	
	
	
	/// <summary>
	/// Parses "key:range" pairs separated by ';'. The key "count" is stored under this offer's own
	/// upper-cased name, so it limits how many of this item the player owns.
	/// </summary>
	public void init(string condition) {
		var conditionList = condition.Split(';');			
		for (int i = 0; i< conditionList.Length;i++) {
			if (conditionList[i].Trim() != string.Empty) {
				var keyVal = conditionList[i].Trim().Split(':');
				if (keyVal.Length == 2) {
					var key = keyVal[0].Trim().ToLower();
					var val = keyVal[1].Trim().ToLower();
					int left; int right;
					parceRange(val, out left, out right);
					
					if (key == "count") {
						// A later pair with the same key overwrites the earlier one.
						myConditions[name.ToUpper().Trim()] = new Vector2(left,right);
					}
					else {
						myConditions[key.ToUpper().Trim()] = new Vector2(left,right);
					}
				} else {
					Debug.Log("Err! One param in "+name+" ["+condition+"]");
				}
			}
		}
	}


	/// <summary>
	/// Reads the number from the first ';' entry, accepting either "key:5" or plain "5"; of a range
	/// such as "key:1-2" it reads the lower bound. Null or empty gives def.
	/// </summary>
	int getFirstInt(string val,int def = 0) {
		if ((val!=null) && (val != string.Empty)) {

			var param = val.Trim().Split(';');
			if (param.Length > 0) {

				var keyVal = param[0].Trim().Split(':');
				if (keyVal.Length > 1)
					return int.Parse(keyVal[1].Split('-')[0]);
				return int.Parse(param[0]);
			}
		}
		return def;
	}
	
	
	
	public int priceVal {
		get {
			return getFirstInt(price,0);
		}
		
	}
	
	/// <summary>
	/// Shows "owned / max", where max is the largest maxCount among rows with the same name whose
	/// level requirement is already reached.
	/// </summary>
	public string countVal {
		get {
			int max = maxCount;
			foreach (var item in ShopTable.types) {
				if ((item.name == name) && (item.minLevel() <= Player.instance.level)) {
					if ((item.minLevel() > 0) || (item.disabled == null)){
						if (item.maxCount > max) {
							max = item.maxCount;
						}
					}
				}
			}
			
			return count.ToString() + " / "+ max.ToString();

		}
	}
	
	public string localeName {
		get { return Language.GetValue(name);}
	}
	
	public string localeInfo {
		get { 
			if (disabled != null) {
				if (disabled.type == disType.MAXCOUNT) 
					return  Language.GetValue("MAX_COUNT",count.ToString());
				else if (disabled.type == disType.NEEDLEVEL)  
					return  Language.GetValue("REQUIRED_LEVEL",disabled.count.ToString());
				else
					return  Language.GetValue("REQUIRED_ITEMS",Language.GetValue(disabled.name));
				
			}
			return Language.GetValue(name+"_INFO");
		}
	}

	
	/// <summary>
	/// Checks the player's values in p against each range; a missing key counts as 0. Returns null
	/// when every range holds, otherwise the first failing condition in dictionary order; every
	/// condition is still read, so the own-name one always refreshes maxCount and count.
	/// </summary>
	public disableType checkConditions(Dictionary<string,int> p) 
	{
		disableType result = null;
		
		foreach (var k in myConditions.Keys) {
			int v = 0;
			if ((p!=null) && (p.ContainsKey(k))) 
				v = p[k];
			else
				v = 0;
				

			if (name.ToUpper().Trim() == k) {
				// Side effect: the own-name condition sets maxCount to upper bound + 1 and count
				// to the owned amount, e.g. "count:0-2" with 1 owned gives maxCount 3, count 1.
				maxCount = (int)(myConditions[k].y+1);
				count = v;
			}

			if ((result == null) && ((v < myConditions[k].x) || (v > myConditions[k].y))) {
				result = new disableType();

				if (k == "LEVEL") {
					result.type = disType.NEEDLEVEL;
					result.count = Mathf.RoundToInt(myConditions[k].x);
				} else if (name.ToUpper().Trim() == k) {
					result.type = disType.MAXCOUNT;
					result.count = Mathf.RoundToInt(myConditions[k].y);
				} else {
					result.type = disType.NEEDENTITY;
					result.name = k;
					result.count = Mathf.RoundToInt(myConditions[k].x);
				}
			}
			
		}

		return result;
	}

	public int minLevel() {
		if (myConditions.ContainsKey("LEVEL"))
			return (int)myConditions["LEVEL"].x;
		
		return 0;
	}

	/// <summary>
	/// Cached after the first call: the largest maxCount among same-named rows that is still below
	/// this row's maxCount, or 0 when none is.
	/// </summary>
	public int ExMaxCount() {
		if (exMaxCount < 0) {
			// Evaluating with null treats every value as 0 and only refreshes maxCount; count is
			// reset to 0 as well.
			checkConditions(null);
			exMaxCount = 0;
			foreach (var item in ShopTable.types) {
				if (item.name == name) {
					item.checkConditions(null);
					if (( item.maxCount > exMaxCount) && (maxCount > item.maxCount)) {
						exMaxCount = item.maxCount;
					}
				}
			}
		}
		return exMaxCount;
	}

}
