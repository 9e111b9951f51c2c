/*
 * Shows one bonus: its named sprite, sized pixel-perfect, and its count.
 */
using UnityEngine;

public class BankBonus : MonoBehaviour {
	public UISprite sprite;
	public UILabel label;
	public void init(virtualBonus bonus){
		sprite.spriteName = bonus.name;
		sprite.MakePixelPerfect();
		label.text = bonus.count.ToString();
	}
}
