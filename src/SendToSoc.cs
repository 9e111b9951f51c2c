/*
 * With soc set, clicks are forwarded to it. Otherwise, when training allows it, a click logs in or
 * opens friend invites. Awake picks the icon by whether an account is present.
 */
using UnityEngine;

public class SendToSoc : MonoBehaviour {
	
	public SocialItem soc;
	public GameObject BG;
	public UISprite	  FG;

	public void Awake() {
		if(BG == null || FG == null)
		{
			return;	
		}
		// With no account, BG is hidden and facebook_ico is shown at twice its pixel-perfect size.
		// With an account, the plus sprite is scaled to 62 by 70.
		if(WrapperBase.myAcc == null)
		{
			BG.SetActive(false);
			FG.spriteName = "facebook_ico";
			FG.MakePixelPerfect();
			FG.transform.localScale *= 2;
		}
		else
		{
			BG.SetActive(true);
			FG.spriteName = "plus";
			FG.transform.localScale = new Vector3(31,35,1);
			FG.transform.localScale *= 2;

		}
	}
	
	void OnClick () {
		if(soc == null)
		{
			if(Traning.isEnabled(EnableAction.FRIEND_SEND_GIFT))
			{
				if(WrapperBase.myAcc == null)
				{
					WrapperBase.instance.login();
				}
				else
				{
					if(Onliner.isOnline)
						GUID.instance.ShowInviteFriends();
					else
						GUID.instance.message(Language.GetValue("INTERNET"),Language.GetValue("NOT_CONNECTED"));
				}
			}
		}
		else
		{
			soc.OnClick();
		} 
		if(collider != null)
		{
			collider.enabled = true;
		}
	}
}
