/*
 * Holds one chest's state: type, regeneration and reposition times, position, opened strings and
 * six drop items. A new chest gets a random type and may swap its first two drops for craftable
 * entries. A saved chest is rebuilt from a JsonObject whose keys match those serialize writes.
 */
using System;
using UnityEngine;
using Prime31;
using System.Collections.Generic;

public class chestData  {
	public string opened = "01";
	public string chestsOpened = string.Empty;
	public chestType type;
	public long nextGenTime = 0;
	public long reposGenTime = 0;
	public float x;
	public float y;
	/// <summary>
	/// Only the first two entries are randomized or saved; the other four keep these defaults
	/// unless the JSON holds itm2 to itm5.
	/// </summary>
	public ItemPrice[] dropItems = new ItemPrice[6] { 
		new ItemPrice("wheat",1), 
		new ItemPrice("corn",1), 
		new ItemPrice("metal",1), 
		new ItemPrice("plank",1),
		new ItemPrice("icon_saw", 1),
		new ItemPrice("ruby",50)};

	
	public chestData(long pNext = 0) {
		// Random.Range with int bounds excludes the maximum, so this picks 1, 2 or 3.
		switch(UnityEngine.Random.Range(1, 4)) {
		case 1:
			this.type = chestType.BRONZE;
			break;
		case 2:
			this.type = chestType.GOLD;
			break;
		case 3:
			this.type = chestType.IRON;
			break;
		default:
			this.type = chestType.SILVER;
			break;
		}
		this.nextGenTime = pNext;
		
		List<string> allowed = Entities.canMake(10);
		// Random drops need more than three craftable entries; the upper bound Count is
		// exclusive, so any entry may be chosen.
		if (allowed.Count > 3) {
			for (int i=0;i<2;i++) {
				dropItems[i] = new ItemPrice(allowed[ UnityEngine.Random.Range(0, allowed.Count) ],1);
			}
		}
        this.opened = "01";
	}
	/// <summary>
	/// Every key is optional and missing ones keep the field defaults; the type must be an enum
	/// member name and the numbers must parse, or the parse calls throw.
	/// </summary>
	public chestData(JsonObject data) {
		if (data.ContainsKey("type")) {
			this.type = (chestType)System.Enum.Parse( typeof(chestType), data["type"].ToString() );
		}
		if (data.ContainsKey("time"))
			this.nextGenTime = Int64.Parse(data["time"].ToString());
		if (data.ContainsKey("x")) 
			this.x = float.Parse(data["x"].ToString());
		if (data.ContainsKey("y")) 
			this.y = float.Parse(data["y"].ToString());
		if (data.ContainsKey("repos")) 
			this.reposGenTime = Int64.Parse(data["repos"].ToString());
		if (data.ContainsKey("opened"))
            this.opened = data["opened"].ToString();
        else
            this.opened = "01";
		if (data.ContainsKey("chests"))
			this.chestsOpened = data["chests"].ToString();
		else
			this.chestsOpened = "";

		for (int i=0;i<dropItems.Length;i++) {
			if (data.ContainsKey("itm"+i.ToString()))
				this.dropItems[i] = new ItemPrice( data["itm"+i.ToString()].ToString() , 1);
		}
	}
	public JsonObject serialize() {
		JsonObject data = new JsonObject();
		data.Add("type", type.ToString() );
		data.Add("time", nextGenTime.ToString() );
		data.Add("repos", reposGenTime.ToString() );
		data.Add("x",x );
		data.Add("y",y );
		// The default "01" and empty values are left out, and the constructor restores a missing
		// key to "01".
		if (opened != string.Empty && opened != "01")
			data.Add("opened", opened );
		if (chestsOpened != string.Empty)
			data.Add("chests", chestsOpened );
		
		// Only itm0 and itm1 are written, matching the two drops the random constructor can
		// change.
		if (dropItems.Length > 2) {
			for (int i=0;i<2;i++) {
				if (this.dropItems[i] != null) {
					data.Add("itm"+i.ToString(), dropItems[i].typeName );
				}
			}
		}
		return data;
	}
	/// <summary>
	/// BRONZE gives 2, SILVER 3, GOLD 4, and any other type, such as IRON, gives 1.
	/// </summary>
	public int intType {
		get {
			switch( type ) {
			case chestType.BRONZE:
				return 2;
			case chestType.SILVER:
				return 3;
			case chestType.GOLD:
				return 4;
			default:
				return 1;
			}
		}
	}
}

[Serializable()]
public class chestPercent {
	public chestType type;
	public int percent;
}
