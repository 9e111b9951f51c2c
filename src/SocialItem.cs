using UnityEngine;

/// <summary>
/// A worker card of the town shop: a hired friend, or an empty place that opens the friends list.
/// </summary>
public class SocialItem : MonoBehaviour
{
	public UILabel Name;
	public UISprite Face;
	// The hired friend's id; null or "" for an empty place.
	public string fbId;

	public void setEmpty()
	{
		fbId = string.Empty;
		Name.text = Language.GetValue("NEED_WORKER");
	}

	public void setFull(string pFbId)
	{
		fbId = pFbId;
	}

	public void OnClick()
	{
		if (string.IsNullOrEmpty(fbId))
			GUID.instance.callFriends(true);
	}
}
