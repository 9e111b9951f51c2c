/// <summary>
/// View-change modes, with NONE first and so the default value.
/// </summary>
public enum changeViewType
{
	NONE,
	RANDOM,
	SERIESLY,
	TODEFAULT,
	MOVING,
	MOVINGBACK
}
