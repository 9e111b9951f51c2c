/*
 * Button that closes the chest window, collecting rewards when catchIt is set.
 */
using UnityEngine;

public class ChestWindowCloser: MonoBehaviour {
public bool catchIt;

	void OnClick() {
		Control.GUIClick = true;
			ChestWindow.instance.Close(catchIt);
	}
}
