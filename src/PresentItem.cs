using UnityEngine;

public class PresentItem : MonoBehaviour {
	public Gift myGift;
	public UITexture face;	// лицо, кто даёт
	public UILabel nick;	// Имя, кто даёт

	public void init(Gift pGift){
		myGift = pGift;
		// Only a known friend gets a name and photo. A friend without a photo gets the farmer
		// picture; a missing or unknown ID gets it and no nick.
		if (myGift.FBID!=null && Friends.instance.friends.ContainsKey(myGift.FBID)) {
			Friend f = Friends.instance.friends[myGift.FBID];
			nick.text = f.Name;
			if (f.picture!=null && f.picture!=string.Empty) {
				// The starting size is replaced by the size of the image loaded into the texture.
				Texture2D tex = new Texture2D(160,160);
				tex.LoadImage(System.IO.File.ReadAllBytes(f.picture));
				face.mainTexture = tex;
			} else {
				face.mainTexture = Friends.instance.farmerPicture;
			}
		} else {
			nick.text = string.Empty;
			face.mainTexture = Friends.instance.farmerPicture;
		}
	}

	/// <summary>
	/// Claims the gift this row was last initialised with.
	/// </summary>
	public void got(){
		Gifts.instance.useGift(myGift);
	}
}
