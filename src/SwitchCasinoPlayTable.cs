/*
 * Button handler that flips the play table's visibility through SetVisible, which also refreshes
 * its localized title.
 */
using UnityEngine;

public class SwitchCasinoPlayTable : MonoBehaviour {
	void OnClick () {
        if (CasinoPlayTable.instance.gameObject.activeSelf)
        {
            CasinoPlayTable.instance.SetVisible = false;
        }
        else
        {
            CasinoPlayTable.instance.SetVisible = true;
        }
	}
}
