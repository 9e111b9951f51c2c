/// <summary>
/// Assorted game enums and callback types. They cover a camera-focus callback, loop, mirror and
/// display-condition modes, and chest tiers. They also cover story and social quest stages,
/// numbered tutorial steps, car states and destinations, and download and picture callbacks. The
/// rest are bank promo icons, an ad-event listener interface with ad sizes and view types, native
/// dialog modes and a casino spin state.
/// </summary>
public delegate void CameraAtPos(UnityEngine.GameObject go, bool needShowMenu, bool pMoving);

public enum loopType
{
	NONE,
    PERMANENT,
	DELAYED,
	SYNC
}

public enum mirrorType
{
	NOCHANGE,
	YES,
	NO,
	RANDOM
}

public enum disType
{
	NEEDLEVEL,
	NEEDENTITY,
	MAXCOUNT
}

public enum chestType
{
	IRON,
	BRONZE,
	SILVER,
	GOLD
}

/// <summary>
/// Marked serializable so fields of this type can be serialized.
/// </summary>
[System.Serializable]
public enum StoryQuestType
{
    ENTITY,
    STATE,
    TOWNSTATE,
    SPENDITEM,
    GETITEM,
    SPECIAL,
    SPEEDUP,
	/// <summary>
	/// NONE is last here, so the default value 0 is ENTITY, not NONE.
	/// </summary>
	NONE
}

public enum FBQuestStage
{
    NONE,
    LOGIN,
    LIKE,
    INVITE
}

public enum friendInviteState
{
	NONE,
	CHOOSEN,
	SENT,
	INVITED,
}


/// <summary>
/// Values are implicit and sequential from 0, so inserting or reordering a member renumbers every
/// member after it.
/// </summary>
public enum TranStateNums
{
	NONE,
	HELLO,
	HARVEST_1,
	HARVEST_2,
	HARVEST_3,
	PLANTSEED_1,
	PLANTSEED_2,
	PLANTSEED_3,
	
	BAKE_1A,
	BAKE_1B,
	BAKE_1C,
	BAKE_2,
	BAKE_3,
	BAKE_4,
	
	LEVELUP_1,
	
	MOB_1,
	MOB_2,
	MOB_3,
	MOB_4,
	MOB_5,
	
	PET_1,
	PET_2,
	PET_3,
	
	PETBUY_1,
	PETBUY_2,
	PETBUY_3,
	PETBUY_4,
	
	FEED_1,
	FEED_2,
	FEED_3,
	
	LEVELUP_2,
	
	CAR_0,
	CAR_1,
	CAR_2,
	CAR_3,
	CAR_4,
	CAR_5,
	
	BUILD_1,
	BUILD_2,
	BUILD_3,
	BUILD_4,
	
	BOOST_1,
	BOOST_2,
	
	LEVELUP_3,
	
	MAKEFOOD_1,
	MAKEFOOD_2,
	MAKEFOOD_3,

	HOB_1,
	HOB_2,
	HOB_3,
	HOB_4,
	HOB_5,

	/// <summary>
	/// Falls between the first tutorial block and the later steps that follow it.
	/// </summary>
	END_FIRST_TRANING,
	
	HELLO_2,
	WATCH_1,
	WATCH_2,
	
	TREE_1,
	TREE_2,
	TREE_3,
	TREE_4,

    REPAIR_1,
    REPAIR_2,
    REPAIR_3,
    REPAIR_4,

	HIREJAMES_1,
	HIREJAMES_2,
	HIREJAMES_3,
	HIREJAMES_4,
	HIREJAMES_5,
	HIREJAMES_6,
	
	TRADESHOP_1,
	TRADESHOP_2,
	TRADESHOP_3,
	
	END_TRANING,
	
	HARVEST_FAIL,
	PLANTSEED_FAIL,
	PET_FAIL,
	FEED_FAIL,
	
	TRANLOAD,
	
	WHARF_TRAINING,
	WHARF_END,
}

public enum carStateEnum
{
	IDLE,
	DONE,
	DELIVER,
	RETURN
}

public enum carDestEnum
{
	SIMPLE,
	SHOP_PRODUCT,
	SHOP_MONEY
}


public delegate void downLoadDoneHandler(string pResult);

public delegate void SocialPicLoaded();

public enum bankPromoIcons
{
	NONE,
	BEST,
	HOT,
	HIT,
	NEW
}

/// <summary>
/// Implementers receive either a success callback saying whether content is available, or a failure
/// callback with an error string.
/// </summary>
public interface ITapjoyEvent
{
	
	void SendEventSucceeded(TapjoyEvent tapjoyEvent, bool contentIsAvailable);
	void SendEventFailed(TapjoyEvent tapjoyEvent, string error);
	
}




public enum TapjoyDisplayAdSize : int
{
	/// <summary>
	/// Each size's pixel dimensions are held in its Description attribute; the enum values
	/// themselves are 0, 1 and 2.
	/// </summary>
	[System.ComponentModel.Description("320x50")]
		SIZE_320X50,
		[System.ComponentModel.Description("640x100")]
		SIZE_640X100,
		[System.ComponentModel.Description("768x90")]
		SIZE_768X90
}

public enum TapjoyViewType : int
{
	/** Standard Offerwall. */
	OFFERWALL = 0,
	
	/** Full-screen app advertisement. */
	FULL_SCREEN_AD = 1,
	
	/** Daily Reward / Direct App Promotion Ad. */
	DAILY_REWARD_AD = 2,
	
	/// <summary>
	/// The explicit numbering keeps each view type at a fixed integer value.
	/// </summary>
	VIDEO_AD = 3
}

namespace NativeDialogModes
{
	public enum eModes
	{
		WEBVIEW_DIALOG_MODE,
		FAST_APP_SWITCH_SHARE_DIALOG
	}
}

/// <summary>
/// Internal, so only code in the same assembly can use it.
/// </summary>
internal enum CASINO_STATE
{
    READY,
    SPIN
}
