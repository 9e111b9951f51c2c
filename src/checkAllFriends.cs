/*
 * Mark-all button: captions itself, then toggles every invite mark through FriendsWindow.
 */
using UnityEngine;

public class checkAllFriends : MonoBehaviour {

	public UILabel checkAll;

	private void Start() {
		if (checkAll != null)
		{
			checkAll.text = Language.GetValue("MARK_ALL");
		}
	}

    private void OnClick() {
        FriendsWindow.instance.checkAll();
    }
}
