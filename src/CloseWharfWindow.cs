/*
 * On click, hides the wharf window through its visible property.
 */
using UnityEngine;

public class CloseWharfWindow : MonoBehaviour {

	void OnClick()
    {
        WharfWindow.instance.visible = false;
	}
}
