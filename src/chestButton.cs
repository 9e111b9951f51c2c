/*
 * One paid slot button of the chest window. init sets its price and index; once the slot is
 * bought, it dims the button to half alpha and hides the ruby button. Releasing an active button
 * buys the slot.
 */
using UnityEngine;

public class chestButton : MonoBehaviour {
	public UILabel priceLabel;
	public int nr;
	public GameObject rubyButton;
	UIPanel pan;
	bool actived=false;
	int myPrice;
	
	public void init(int pPrice, int pNr, bool pActive) {
		if(pan == null) {
			pan = GetComponent<UIPanel>();
		}
		priceLabel.text = pPrice.ToString ();
		collider.enabled = true;
		nr = pNr;
		pan.alpha = pActive ? 1.0f : 0.5f;
		actived = pActive;
		rubyButton.gameObject.SetActive(pActive);
		myPrice = pPrice;
	}
	
	void OnPress(bool pressed) {
		Control.GUIClick = true;
		if ((!pressed) && (actived))
			Chestprocessor.instance.windowChestClick(nr, myPrice);
	}
}
