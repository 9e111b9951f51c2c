/*
 * Visit button on a friend tile: when training allows, it loads that friend's profile, disables
 * input and closes open interfaces. Update re-enables its collider every frame whenever it is off.
 */
using UnityEngine;

public class VisitButton : MonoBehaviour {

    public FriendItem friend;
    public UILabel label;
    
    private void Start() {
        label.text = Language.GetValue("VISIT");
    }

    void OnClick() {
        if (Traning.isEnabled(EnableAction.FRIEND_VISIT)) {
            NetworkProfile.Load (friend.friend);
            Control.Disable ();
            Control.GUIClick = true;
            Control.instance.closeAllInterfaces();
        }
    }

    void Update() {
        if (collider != null && !collider.enabled) collider.enabled = true;
    }
}
