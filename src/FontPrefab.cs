/*
 * Serializable data that pairs font names with a locale and an atlas name.
 */
using System;

[Serializable]
public class FontPrefab
{
	public string Arial;
	public string Cardinal;
	public string localeName;
	public string name;
	public string mainAtlasName = "Atlas_SD";
}
