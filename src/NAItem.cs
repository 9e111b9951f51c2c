using UnityEngine;

public class NAItem : MonoBehaviour {
	public UILabel label;	// counter label
	public UILabel altLabel;// alt label (if, for example, need amount of items)
	public UISprite sprite;// item icon

	// init: set counter label
	public void init(string pName, int pCount) {
		label.gameObject.SetActive(true);
		altLabel.gameObject.SetActive(false);
		sprite.spriteName = pName;
		sprite.MakePixelPerfect();
		label.text = "" + pCount;
	}

	// init: set string label (comment)
	public void init(string pName, string comment) {
		label.gameObject.SetActive(false);
		altLabel.gameObject.SetActive(true);
		sprite.spriteName = pName;
		sprite.MakePixelPerfect();
		altLabel.text = comment;
	}
	
	// init: set only item icon
	public void init(string pName) {
		label.gameObject.SetActive(false);
		altLabel.gameObject.SetActive(false);
		sprite.spriteName = pName;
		sprite.MakePixelPerfect();
	}
}
