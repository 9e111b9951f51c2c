/*
 * Reward dialog for the wharf: showing it locks game input and fills its localized labels, and
 * hiding it unlocks input and grants the reward through EntityWharf.
 */
using UnityEngine;

public class WharfRewardWindow : MonoBehaviour {

    public UILabel nameLabel;
    public UILabel buttonLabel;
    public UILabel message;

    public static WharfRewardWindow instance;

    void Awake()
    {
        // Each Awake overwrites the static instance, so the latest window to wake is the one
        // reached.
        instance = this;
    }

    public void Prepare()
    {
        nameLabel.text = Language.GetValue("SHIP_NAME", "", "");
        buttonLabel.text = Language.GetValue("GET_CHEST", "", "");
        message.text = Language.GetValue("WHARF_WIN", "", "");
    }

    void OnShow() { }

    void OnHide()
    {
        gameObject.SetActive(false);
        Control.Enable();
        // The reward is claimed only in this hide path, after input has been re-enabled.
        EntityWharf.instance.GetReward();
    }

    public bool visible
    {
        get
        {
            return gameObject.activeSelf;
        }
        set
        {
            ShowHideTweener t = GetComponent<ShowHideTweener>();

            // Input is disabled before the labels are prepared and the window is activated.
            if (value)
            {
                Control.Disable();
                Prepare();
                gameObject.SetActive(true);

                if (t)
                {
                    t.Show();
                }
                else
                {
                    OnShow();
                }
            }
            else if (t)
            {
                t.Hide();
            }
            else
            {
                OnHide();
            }
        }
    }
}
