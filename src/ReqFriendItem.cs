/*
 * One invite row. init checks the box only for CHOOSEN, and a click flips it, writing CHOOSEN or
 * NONE to the shared Friend, so SENT friends can be marked again.
 */
using UnityEngine;

public class ReqFriendItem : MonoBehaviour
{
    public UICheckbox check;
    public UILabel fName;
    
    public Friend myFriend;
    
    public void init(Friend pFriend)
    {
        myFriend = pFriend;
        fName.text = myFriend.Name;
        check.isChecked = (pFriend.inviteState == friendInviteState.CHOOSEN);
    }

    void OnClick()
    {
        if (check)
        {
            check.isChecked = !check.isChecked;
            if (check.isChecked) myFriend.inviteState = friendInviteState.CHOOSEN;
            else myFriend.inviteState = friendInviteState.NONE;
        }
    }
}
