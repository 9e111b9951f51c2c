/*
 * Shows either a lit or an unlit child object for one lamp and keeps the two opposite; Awake
 * starts every lamp unlit.
 */
using UnityEngine;

public class CasinoLamp : MonoBehaviour {
    public GameObject enableLamp;
    public GameObject disableLamp;

    // Use this for initialization
	void Awake () {
        SwitchLamp(false);
	}

    public bool enabled
    {
        get
        {
            // Reports the lit object's own active flag, which SwitchLamp sets.
            return enableLamp.activeSelf;
        }
        set
        {
            SwitchLamp(value);
        }
    }

    private void SwitchLamp(bool b)
    {
        enableLamp.SetActive(b);
        disableLamp.SetActive(!b);
    }
}
