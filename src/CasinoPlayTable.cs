/*
 * Singleton panel toggled by SwitchCasinoPlayTable. It registers itself and hides in Awake,
 * refreshes its localized title each time visibility is set, and can fade in or out with its
 * TweenAlpha.
 */
using UnityEngine;

public class CasinoPlayTable : MonoBehaviour {
    public static CasinoPlayTable instance;    
    public UILabel windowName;
	// Use this for initialization
	void Awake () {
        instance = this;
        gameObject.SetActive(false);
	}
	
    public bool SetVisible
    {
        get
        {
            return instance.gameObject.activeSelf;
        }
        set
        {
            windowName.text = Language.GetValue("PLAY_TABLE", string.Empty, string.Empty);
            gameObject.SetActive(value);
        }
    }

    public void SwitchGameObject()
    {
        gameObject.SetActive(!gameObject.activeSelf);
    }

    public void TweenAnim()
    {
        // Plays the fade in reverse while shown and forward while hidden.
        if (gameObject.activeSelf)
        {
            GetComponent<TweenAlpha>().Play(false);
        }
        else
        {
            GetComponent<TweenAlpha>().Play(true);
        }
    }
}
