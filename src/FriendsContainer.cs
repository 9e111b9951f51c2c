/*
 * Keeps a pool of FriendItem tiles in a row under this object and fills them with the player's
 * real friends. numItems must be set before init: the setter grows the pool and activates only the
 * first N tiles, and init then writes friends into tiles by index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FriendsContainer : MonoBehaviour {

    public FriendItem friendItemPrefab;
    public float CellWidth = 400;
    private List<FriendItem> itemsList = new List<FriendItem>();

    public int numItems {
        get { return getItems().Count; }
        set {
            int lstCnt = itemsList.Count;
            // The pool only grows; surplus tiles are deactivated, not destroyed, so later sets can
            // reuse them.
            if (value > itemsList.Count)
            {
                for (var i = lstCnt; i < value; i++)
                {
                    AddNewItem();
                }
            }
            for (var i = 0; i < lstCnt; i++)
            {
                if (i < value)
                {
                    itemsList[i].gameObject.SetActive(true);
                }
                else
                {
                    itemsList[i].gameObject.SetActive(false);
                }
            }
        }
    }

    public void init() {
        List<Friend> friendsList = new List<Friend>();
        foreach (KeyValuePair<string, Friend> pair in Friends.instance.friends) {
            if (!pair.Value.realFriend) continue;
            friendsList.Add(pair.Value);            
        }
        if (!GUID.instance.townShopWindow.visible) {
            // Outside the town shop the list is ordered by level, and inside it by works, matching
            // the two modes of FriendItem.init.
            friendsList.Sort(Friends.compByLvl);
        }  
        else {
            friendsList.Sort(Friends.compByWorks);
        }

        for (var i = 0; i < friendsList.Count; ++i) {
            itemsList[i].init(friendsList[i]);
        }
       
        Traning.changeState(EnableAction.FRIENDS_INIT, null);
    }

    public List<FriendItem> getItems() {
        var retVal = new List<FriendItem>();

        for (int lstCnt = itemsList.Count, i = 0; i < lstCnt; ++i) {
            if (itemsList[i].gameObject.activeSelf) {
                retVal.Add(itemsList[i]);
            }
        }
        return retVal;
    }

    void AddNewItem() {
        FriendItem item = Instantiate (friendItemPrefab) as FriendItem;
        item.transform.parent = transform;
        item.transform.localScale = UnityEngine.Vector3.one;
        // Each new tile sits one CellWidth right of the previous one, so with the default width
        // the fourth tile is at x = 3 * 400 = 1200.
        item.transform.localPosition = new Vector3 (itemsList.Count * CellWidth, 0, 0);
        item.transform.localRotation = Quaternion.identity;
        itemsList.Add (item);
    }

}
