using System;

/// <summary>
/// Price of the truck upgrade from one level to the next, in the currency item currItemName.
/// </summary>
[Serializable]
public class carLevelData
{
	public int cost;
	public string currItemName;
}
