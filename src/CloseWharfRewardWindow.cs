/*
 * On click, hides the wharf reward window through its visible property.
 */
using UnityEngine;

public class CloseWharfRewardWindow : MonoBehaviour {

	void OnClick()
    {
        WharfRewardWindow.instance.visible = false;
	}
}
