/*
 * Runs the invite window, which lists friends who are not yet real friends, lets the player mark
 * them, and sends the marked ones as invitations through WrapperBase. Opening the window builds
 * the list through init. If no candidates are found even after clearing states, the window closes
 * again with a message. When the invite dialog completes, WrapperBase calls onFBDialogComplete,
 * which sends any still-marked friends without alerts.
 */
using UnityEngine;

public class FriendsWindow : MonoBehaviour {
	
    public ReqFriendContainer itemsContainer;

    public static FriendsWindow instance;

	// text fields
	public UILabel inviteText;
	
    public static int selected = 0;

    private void Awake() {
        instance = this;
    }
    
    private bool init() {
		if (inviteText != null)
		{
			inviteText.text = Language.GetValue("INVITE_TITLE");
		}
		
        // A null list gets one retry after clearStates; a second null means there is no one to
        // invite.
        itemsContainer.friends = Friends.instance.notRealFriends();
        if (itemsContainer.friends == null) {
            Friends.instance.clearStates();
            itemsContainer.friends = Friends.instance.notRealFriends();
        }
        if (itemsContainer.friends == null) {
            return false;
        }
        selected = 0;
        itemsContainer.numItems = itemsContainer.friends.Length;
        return true;
    }

    public bool visible {
		
        get { return gameObject.activeSelf; }
		
       set {
            Control.GUIClick = true;
            ShowHideTweener tween = GetComponent<ShowHideTweener>();;
            if (value) {
                gameObject.SetActive(true);
                // Taken off first, so repeated openings attach the handler only once.
                WrapperBase.onInviteDoneHandler -= onFBDialogComplete;
                if (init()) {
                    if (tween) {
                        tween.Show();
                    }
                    WrapperBase.onInviteDoneHandler += onFBDialogComplete;
                }
                else {
                    // The handler is attached on this path too, so dialog completions are still
                    // handled after the window closes.
                    WrapperBase.onInviteDoneHandler += onFBDialogComplete;
                    gameObject.SetActive(false);
                    GUID.instance.message(Language.GetValue("FRIEND_INVITION_TITLE"),
                                          Language.GetValue("NOT_ENOUGHT_FRIENDS"));
                }
            } else {
                if (tween) {
                    tween.Hide();
                } else {
                    OnHide();
                }
            }
        }
    }

    private void OnHide() {
        gameObject.SetActive(false);
        Control.Enable();
    }
    private void onFBDialogComplete() {
        send(false);
    }

    public void send(bool needAlert = true) {
        int cnt = 0;
        string friends = "";
        if (Onliner.isOnline) {
            // Only CHOOSEN friends are sent, and each is marked SENT so it is not sent twice. Ids
            // are joined with commas. The loop stops after the 46th friend, because cnt is checked
            // after it is incremented.
            foreach (var fr in itemsContainer.friends) {
                if (fr.inviteState == friendInviteState.CHOOSEN && !fr.realFriend) {
                    cnt++;
                    friends += (friends == "" ? "" : ",") + fr.FBid;
                    fr.inviteState = friendInviteState.SENT;
                    
                    if (cnt > 45) break;
                }
            }
            if (friends != "") {
                WrapperBase.instance.inviteFriends(friends);
            }
            else if (needAlert) GUID.instance.message(Language.GetValue("FRIEND_INVITION_TITLE"),
                                           Language.GetValue("NOT_ENOUGHT_FRIENDS"));

        } else if (needAlert) GUID.instance.message(Language.GetValue("INTERNET"), Language.GetValue("NOT_CONNECTED"));

    }

    public void checkAll() {
        bool select = false;
        // If any friend is still unmarked, all become CHOOSEN; otherwise all are cleared to NONE,
        // including those already SENT.
        for (var i = 0; i < itemsContainer.friends.Length; ++i) {
            if (itemsContainer.friends[i].inviteState == friendInviteState.NONE) {
                select = true;
                break;
            }
        }
        for (var i = 0; i < itemsContainer.friends.Length; ++i) {
            if (select) itemsContainer.friends[i].inviteState = friendInviteState.CHOOSEN;
            else itemsContainer.friends[i].inviteState = friendInviteState.NONE;
        }
        itemsContainer.reFresh();
    }
}
