/*
 * Send button: captions itself, then sends marked invitations with alerts on.
 */
using UnityEngine;

public class InviteFriendsOk : MonoBehaviour {

	public UILabel txt;

	private void Start() {
		if (txt != null)
		{
			txt.text = Language.GetValue("SEND_INVITE");
		} 
	}

    private void OnClick() {
        FriendsWindow.instance.send();
    }
}
