/*
 * Serializable recipe record that pairs a name with an array of ItemPrice entries.
 */
using System;

[Serializable]
public class HORecipe
{
	public ItemPrice[] ingridients;

	public string name;
}
