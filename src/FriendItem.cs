/*
 * Shows one friend's tile in a friends list, filled in by init from a Friend record. init picks
 * one of two modes from whether the town shop window is open. Outside the shop, the tile shows a
 * shortened name and a visit button. Inside the shop, it shows a hiring price in rubies, and a
 * click tries to add the friend as a worker. lvlPrice carries that mode choice from init to
 * OnClick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using Prime31;

public class FriendItem : MonoBehaviour {

    public Friend friend = null;
    public UITexture face;

    // For invite window
    public GameObject addButton;
    public UILabel nm;

    // For assign window
    public UILabel level;
    public UILabel price;
    public GameObject priceSprite;
    private bool lvlPrice;
    public VisitButton vb;

    public void Start() {
        if (nm != null && addButton != null) {
             // Only tiles with both a name label and an add button, as in the invite window, get
             // the invite caption here.
             nm.text = Language.GetValue("INVITE");
        }
    }

    IEnumerator picLoader(string url) {
        yield return new WaitForSeconds(0.2f);
        Game.Log("load pic " + url);
        WWW www = new WWW(url);
        yield return www;
        if (!String.IsNullOrEmpty(www.error)) {
            Game.Log("error loading " + www.error);
        }

        // A reply containing "http" is read as JSON that names the real picture address,
        // optionally wrapped in a "data" object, and the coroutine restarts on that address. Any
        // other reply is taken as the image itself.
        if (!String.IsNullOrEmpty(www.text) && www.text.Contains("http")) {
            var data = (JsonObject)Json.decode(www.text);
            if (data.ContainsKey("data")) data = (JsonObject)data["data"];
            if (data.ContainsKey("url")) {
                StartCoroutine(picLoader(data["url"].ToString()));
            }
        }
        else if (www.texture != null) {
            face.mainTexture = www.texture;
        }
    }

    void OnEnable() {
    }

    public void init(Friend frnd) {
        // For invite window
        if (addButton) Destroy(addButton);
        if (collider) collider.enabled = true;

        friend = frnd;

        // For worker assigment window
        level.text = friend.level.ToString();
        if (friend.picture != null && friend.picture != String.Empty) {
            Texture2D tex = new Texture2D(160, 160);
            // friend.picture is a local file path, and LoadImage replaces the 160x160 placeholder
            // with the decoded image at its own size.
            tex.LoadImage(System.IO.File.ReadAllBytes(friend.picture));
            face.mainTexture = tex;
        }
        if (!GUID.instance.townShopWindow.visible) {
            lvlPrice = false;
            if (friend.Name == "NAME_FERMER") nm.text = Language.GetValue("NAME_FERMER");
            else {
                string[] nameArr = friend.Name.Split(new char[] {' '});
                if (nameArr.Length > 0) {
                    // Only the first word is shown, and a word over 9 characters is cut to 7 plus
                    // "..", so "Abcdefghijk Lmn" shows as "Abcdefg..".
                    if (nameArr[0].ToString().Length > 9) {
                        nameArr[0] = nameArr[0].ToString().Substring(0, 7) + "..";
                    }
                    nm.text = nameArr[0];
                }
                else nm.text = friend.Name;

            }
            price.gameObject.SetActive(false);
            priceSprite.SetActive(false);
            vb.gameObject.SetActive(true);
        }
        else {
            vb.gameObject.SetActive(false);
            lvlPrice = true;
            if (nm) nm.text = Language.GetValue("NEED_WORKER");
            if (friend.works > 0) {
                // Hiring costs 25 rubies per unit of works, so works 3 shows 75; with no works the
                // price is hidden.
                price.text = (25 * friend.works).ToString();
                priceSprite.SetActive(true);
                price.gameObject.SetActive(true);
            }
            else {
                price.gameObject.SetActive(false);
                priceSprite.SetActive(false);
            }
        }
    }

    void OnPress(bool isPressed) {
        if (isPressed) {
            Control.GUIClick = true;
        }
    }

    void OnClick() {
        Control.GUIClick = true;

        if (lvlPrice) {
            // This runs only in shop mode. When rubies are short, the bank opens. Otherwise real
            // friends are added as workers and others get an invitation message.
            if (PlayerItems.itemCount("ruby") < 25*friend.works) {
                GUID.instance.ShowBank("ruby", true, "Social - Assign Friend");
            }
            else {
                if (friend.realFriend) TownShop.instance.addWorker(friend);
                else {
                    GUID.instance.message(Language.GetValue("FRIEND_INVITION_TITLE"),
                                          Language.GetValue("INVITE_FRIEND", friend.Name));                    
                }
            }
        }
    }

}
