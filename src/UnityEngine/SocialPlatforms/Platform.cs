/*
 * Internal enums GPGACState (unlocked, revealed, hidden) and GPGACType (standard or incremental).
 */
namespace UnityEngine.SocialPlatforms
{
	internal enum GPGACState
	{
		State_Unlocked,
		State_Revealed,
		State_Hidden
	}

	internal enum GPGACType
	{
		Type_Standard,
		Type_Incremental
	}
}
