/*
 * Close button that hides the invite window through GUID.
 */
using UnityEngine;

public class InviteWindowCloser : MonoBehaviour {
  private void OnClick() {
    GUID.instance.HideInviteFriends();
  }
}
