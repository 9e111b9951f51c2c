/// <summary>
/// Byte-backed enum of achievement kinds, with NONE as the zero value.
/// </summary>
public enum AchieveType : byte
{
	NONE,
	COLLECT,
	ENTITY,
	UNLOCK
}
