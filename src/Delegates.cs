/*
 * Enums for how an animation is driven and which situation selects it.
 */
using UnityEngine;

public enum AnimationType
{
	NONE,
	PERCENT,
	FRAME,
	SITUATION,
	STATIC
}

public enum AnimationSituation : byte
{
	NONE,
	DEFAULT,
	RANDOMMOVE,
	MOVERIGHT,
	MOVELEFT,
	MOVEFORW,
	MOVEBACK,
	HUNGRY,
	EAT,
	STAY,
	READY,
	CLICK,
	HARVEST,
	SPEEDUP,
	DESTROY
}
