/*
 * Chest reward window. init fills localized titles, shows each drop item with whether its slot is
 * revealed, and prices the slot buttons by how many have been bought. visible registers the window
 * as the static instance that the closer buttons call, and blocks Control while it is open.
 */
using UnityEngine;

public class ChestWindow : MonoBehaviour {
	public UILabel title;
	public UILabel closeLabel;
    public UILabel titleHave;
    public UILabel titleCan;
    public UILabel titlePlay;
	public static ChestWindow instance;
	public chestButton[] buttons;
	public ChestItem[] items;
	private chestData data;

	
	public void init(chestData pData) {
		data = pData;
        title.text = Language.GetValue("CHEST", string.Empty, string.Empty);
        closeLabel.text = Language.GetValue("GET_CHEST", string.Empty, string.Empty);
        titlePlay.text = Language.GetValue("CHEST_PLAY", string.Empty, string.Empty);
        titleCan.text = Language.GetValue("CHEST_CAN", string.Empty, string.Empty);
        titleHave.text = Language.GetValue("CHEST_HAVE", string.Empty, string.Empty);
		// opened and chestsOpened are strings of slot digits, so membership is tested with
		// Contains on the index text.
		for (int i=0; i<data.dropItems.Length; i++) {
			if (items[i] != null)
				items[i].init (data.dropItems[i], data.opened.Contains (i.ToString ()));
		}
        int prc=3;
        // Price follows purchases made: with 0 bought a slot costs 3, with 1 it costs 10, with 2
        // it costs 20, with 3 it costs 30, and more falls back to 3.
        switch (data.chestsOpened.Length)
        {
            case 1:
                prc = 10; break;
            case 2:
                prc = 20; break;
            case 3:
                prc = 30; break;
            default:
                prc = 3; break;
        }
		for (int i=0; i<buttons.Length; i++) {
			buttons[i].init(prc, i, !data.chestsOpened.Contains(i.ToString()));
		}
	}

	
	public bool visible {
		get { 
			return gameObject.activeSelf; 
		}
		set {
			instance = this;
			ShowHideTweener hider = GetComponent<ShowHideTweener>();
			if (value) {
				Control.Disable();
				gameObject.SetActive(true);
				if (hider)
					hider.Show();
			} else {
				if (hider)
					hider.Hide();
				else
					OnHide();
			}
		}
	}

	void OnHide()
	{
		gameObject.SetActive(false);
		Control.Enable();
	}

	/// <summary>
	/// catchIt collects the revealed items through Chestprocessor before the window hides.
	/// </summary>
	public void Close(bool catchIt) {
		if (catchIt)
			Chestprocessor.instance.reward();
		visible = false;
	}
}
