/*
 * Serializable record of a name, a period and an item name, with lastTime excluded from
 * serialization.
 */
using System;

[Serializable]
public class flowerSetting
{
	public string name;

	public int period;

	public string itemName;

	[NonSerialized]
	public long lastTime;
}
