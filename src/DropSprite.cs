/*
 * Sets its UISprite, if one is present, to a named sprite at pixel size.
 */
using UnityEngine;

public class DropSprite : MonoBehaviour {
	public EntityBase myEntity;
	
	public void init(string pName) {
		UISprite sprite = GetComponent<UISprite>();
		if (sprite) {
			sprite.spriteName = pName;
			sprite.MakePixelPerfect();
		}
	}
}
