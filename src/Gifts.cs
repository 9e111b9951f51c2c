/*
 * Keeps the player's received gifts. checkGifts asks the server, and OnCheck turns its reply into
 * Gift records in gottenGifts. Unserialize and Serialize convert that list to and from the static
 * serializedData string, and Serialize rebuilds the string only when asked to or when the static
 * changed flag is set. useGift grants a gift's items and removes it, and checkBoxState shows the
 * mail box as full or empty. The static methods rely on Awake having set instance.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable] public class Gift {
	public int giftCode;
	public string name;
	public float multiplier;
	/// <summary>
	/// Defaults to 1 here, but the JSON constructor sets 0 when "add" is absent.
	/// </summary>
	public int adder = 1;
	
	string fromUID = string.Empty;
	
	/// <summary>
	/// Copies a template entry from GiftList and attaches the sender's id.
	/// </summary>
	public Gift(string pFBID, Gift source) {
		fromUID = pFBID;
		giftCode = source.giftCode;
		name = source.name;
		multiplier = source.multiplier;
		adder = source.adder;
	}
	
	public Gift(string pFBID, string pName, int pCount) {
		fromUID = pFBID;
		name = pName;
		adder = pCount;
		multiplier = 0;
		giftCode = 0;
	}
	
	/// <summary>
	/// Missing fields fall back to zero or an empty id, and a missing name stays null.
	/// </summary>
	public Gift(JSONObject data) {
		if (data.HasField("name"))
			name = data.GetField("name").str;
		
		if (data.HasField("uid"))
			fromUID = data.GetField("uid").str;
		else
			fromUID = string.Empty;
		
		if (data.HasField("code"))
			giftCode = (int) data.GetField("code").n;
		else
			giftCode = 0;
		
		if (data.HasField("mul"))
			multiplier = data.GetField("mul").n;
		else
			multiplier = 0f;
		
		if (data.HasField("add"))
			adder = (int) data.GetField("add").n;
		else
			adder = 0;
	}

	public string FBID {
		get {return fromUID;}
		set {fromUID = value;}
	}
	
	public int count(Friend pFriend) {
		// The cast truncates. For example, multiplier 0.5, level 3 and adder 1 give 2.5, which
		// becomes 2.
		return (int) (multiplier * pFriend.level + adder);
	}
	
	/// <summary>
	/// Omits zero or negative code, multiplier and adder, which the JSON constructor reads back as
	/// zero.
	/// </summary>
	public JSONObject serialize() {
		JSONObject data = new JSONObject();
		
		if (giftCode > 0)
			data.AddField("code", giftCode);
		
		data.AddField("name", name);
		
		if (multiplier > 0f)
			data.AddField("mul", multiplier);
		
		if (adder > 0)
			data.AddField("add", adder);
		
		data.AddField("uid", fromUID);
		return data;
	}
}

public class Gifts : MonoBehaviour {
	
	public Gift[] GiftList;
	
	public List<Gift> gottenGifts = new List<Gift>();
	
	public static Gifts instance;
	public static bool changed;
	bool needCheck = true;
	void Awake() {
		instance = this;
	}
	
	public static string serializedData = string.Empty;
	
	public static EntityBase mailBoxObject;
	
	/// <summary>
	/// Linear search that returns the first match, or null when no entry matches.
	/// </summary>
	public Gift getByCode(int pCode) {
		foreach (Gift g in GiftList) {
			if (g.giftCode == pCode) {
				return g;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Does nothing unless the profile is loaded, an account exists and the game is online.
	/// </summary>
	public void checkGifts() {
		if (!Profile.loaded || !needCheck || 
			WrapperBase.myAcc == null ||
			!Onliner.isOnline) return;
		
		StartCoroutine(Onliner.gifts(new downLoadDoneHandler(OnCheck)));
	}
	
	public void checkBoxState() {
		if (mailBoxObject != null) 
		{
			if (gottenGifts.Count > 0) {
				mailBoxObject.ChangeState("full");
			} else {
				mailBoxObject.ChangeState("empty");
			}
		}
	}
	
	void OnCheck(string pResult) {

		// Replies of five characters or fewer are ignored, but the mail box state is still
		// refreshed.
		if (!string.IsNullOrEmpty(pResult) && pResult.Length > 5) {
			Debug.Log(pResult);
			JSONObject data = new JSONObject(pResult);
			int code = 0;
			// Each entry is a pair: [0] is the sender id and [1] is either a positive gift code or
			// a "NAME:COUNT" string.
			foreach (JSONObject o in data.list) {
				code = (int) o[1].n;
				if (code > 0) {
					Gift g = getByCode(code);
					
					// A code missing from GiftList is skipped.
					if (g != null)
						gottenGifts.Add(new Gift(o[0].str, g));
				} else {
					// это вид NAME:COUNT
					string[] s = o[1].str.Split(':');
					// For example, "coin:5" adds a gift named coin with adder 5, while "coin",
					// "coin:0" and "a:b:c" are skipped.
					int c = 0;
					if (s.Length > 1)
						int.TryParse(s[1], out c);
					if (s.Length == 2 && c > 0) {
						gottenGifts.Add(new Gift(o[0].str, s[0], c));
					}
				}
			}
			
			// The count includes gifts held before this reply, because the list is appended to and
			// never cleared here.
			if (gottenGifts.Count > 0) {
				changed = true;
				Profile.instance.saveNow(false, false, "OnCheck");
				if (PresentWindow.instance != null && PresentWindow.instance.visible) {
					PresentWindow.instance.init();
				}
			}
		}
		
		checkBoxState();
	}
	
	public static void Unserialize() {
		// Cleared first so the list mirrors serializedData, and entries without a name are
		// dropped.
		instance.gottenGifts.Clear();
		if (serializedData != null && serializedData != string.Empty) {
			
			JSONObject data = new JSONObject(serializedData);
			foreach (JSONObject o in data.list) {
				if (o.HasField("name")) {
					instance.gottenGifts.Add(new Gift(o));
				}
			}
		}
		changed = false;
	}
	
	public static string Serialize(bool pNow) {
		// Returns the cached string unchanged when neither pNow nor changed is set.
		if (pNow || changed) {
			if (instance.gottenGifts.Count > 0) {
				JSONObject data = new JSONObject(JSONObject.Type.ARRAY);
				foreach (Gift gift in instance.gottenGifts) {
					data.Add(gift.serialize());
				}
				
				serializedData = data.print();
			} else
				serializedData = string.Empty;
		}
		return serializedData;
	}
	
	public void useGift(Gift pGift) {
		// Gift does not override Equals, so only this exact instance from the list is granted.
		if (gottenGifts != null && gottenGifts.IndexOf(pGift) > -1) 
		{
			// mailBoxObject must be set here, because it is dereferenced without a check.
			PlayerItems.AddItem(pGift.name, pGift.count(WrapperBase.myAcc), mailBoxObject.gameObject);
			
			gottenGifts.Remove(pGift);
			changed = true;
			checkBoxState();
			
			GUID.instance.hidePresents();
		}
	}
}
