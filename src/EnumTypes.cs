/// <summary>
/// Game-wide enums for platforms, item and shop categories, entity kinds, drop targets and plant
/// states, plus two parameterless player callbacks.
/// </summary>
public enum PlatformTypes :byte
{   
	ANDROID,
	/// <summary>
	/// Pinned to 2, which leaves 1 unnamed; the members after it take 3 through 6.
	/// </summary>
	AMAZON = 2,
	IOS,
	WEB,
	EDITOR,
    MOBIROO,
}

public enum CharacterAction
{
  action = 0,
  sit = 1,
  eat = 2
}

public enum ItemCategory
{
	HIDDEN,
	SEED,
	PRODUCT,
	TOOL,
	BUILDINGS
}

public enum ShopCategory
{
	Farm,
	Decorations
}


public enum EntityTypes : byte
{
	NONE,
	GARDENBED,
	ANIMAL,
	HOUSE,
	FACTORY,
	STORAGE,
	MOB,
	CAR,
	TREE,
	BUILDING,
	WILD,
	PADDOCK,
	TERRITORY,
	FRUIT,
	MINE,
    MAILBOX,
	DEADPLANT,
	DECOR,
    THRONE
}

public enum DropType
{
	NONE,
	FIELD,
	TABLE
}

public enum PlaintState
{
	EMPTY,
	SOW,
	GROW,
	READY,
	HARVEST,
	BROKEN,
	NONE
}

public delegate void PlayerItemsHandler();
public delegate void PlayerHandler();
