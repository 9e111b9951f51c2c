/*
 * Localizes its caption on Start; a click uses the gift of the linked row.
 */
using UnityEngine;

public class PresentOk : MonoBehaviour {
	public PresentItem item;
	public UILabel label;

	private void Start () {
		label.text = Language.GetValue("GET_GIFT", string.Empty, string.Empty);
	}
	
	private void OnClick(){
		item.got();
	}
}
