/*
 * Wharf status window showing a progress bar, a countdown, the tourist task list and a boost
 * button with its price. Showing it disables game input and rebuilds its content from EntityWharf.
 * Every physics step it refreshes the time, progress and price from that same entity. Hiding goes
 * through a ShowHideTweener when one exists; otherwise the window deactivates and re-enables input
 * directly.
 */
using UnityEngine;

public class WharfWindow : MonoBehaviour {

    public UISprite Fill;
    public float FillMaxWitdh;
    public float FillMinWidth;

    public UILabel nameLabel;
    public UILabel timeLabel;
    public UILabel timeLabelName;
    public UILabel costLabel;
    public UILabel taskLabel;

    public UISprite rubyIcon;

    public GameObject boostButton;
    public WharfTaskItem[] taskIcons;

    public static WharfWindow instance;

    private Transform mFillTrans;
    private float mProgress;
    private float FillWidth;

    public float progress
    {
        get
        {
            return mProgress;
        }

        set
        {
            mProgress = value;

            // Zero or negative progress hides the fill sprite entirely.
            if (mProgress <= 0)
            {
                mFillTrans.gameObject.SetActive(false);
            }
            else
            {
                mFillTrans.gameObject.SetActive(true);
            }

            // Progress is a percentage mapped onto the fill width range. With min 20 and max 220,
            // a value of 50 gives 0.5 × 200 + 20 = 120. Height stays 64.
            mFillTrans.localScale = new Vector3(mProgress * 0.01f * FillWidth + FillMinWidth, 64, 1);
        }
    }

    void Awake()
    {
        // These must be set before progress is assigned, since its setter reads both.
        mFillTrans = Fill.transform;
        FillWidth = FillMaxWitdh - FillMinWidth;
        progress = 0;
        instance = this;
    }

    public void Prepare()
    {
        nameLabel.text = Language.GetValue("SHIP_NAME", "", "");
        taskLabel.text = Language.GetValue("WHARF_TASK", "", "");

        // While a task is running, the label counts down to escape and the boost button is hidden.
        if (EntityWharf.instance.isTask)
        {
            timeLabelName.text = Language.GetValue("TIME_TO_ESCAPE", "", "");
            boostButton.SetActive(false);
        } else {
            timeLabelName.text = Language.GetValue("TIME_TO_ARRIVE", "", "");
            boostButton.SetActive(true);
        }

        // The loop runs over the tourists, so taskIcons needs at least as many slots as there are
        // tourists.
        for (int i = 0; i < EntityWharf.instance.myTourists.Length; i++)
        {
            taskIcons[i].SetItem(EntityWharf.instance.touristsTaskDone[i], EntityWharf.instance.myTourists[i]);
        }
    }

    public void close()
    {
        visible = false;
    }

    void FixedUpdate()
    {
        timeLabel.text = EntityWharf.instance.timeToReady();

        // Progress
        if (EntityWharf.instance != null) {

            string time = EntityWharf.instance.timeToReady();
            progress = EntityWharf.instance.percent;

            if (boostButton.activeSelf) {
                costLabel.text = EntityWharf.instance.boostPrice().ToString();

                // A price of 0 shows the localized free text and hides the ruby icon; any other
                // price shows the icon again.
                if (costLabel.text == "0")
                {
                    costLabel.text = Language.GetValue("FREE", "", "");

                    if (rubyIcon.gameObject.activeSelf)
                    {
                        rubyIcon.gameObject.SetActive(false);
                    }
                } else if (!rubyIcon.gameObject.activeSelf)
                {
                    rubyIcon.gameObject.SetActive(true);
                }
            }
        }
    }

    void OnShow() { }

    void OnHide()
    {
        // Re-enables input without granting anything, unlike the reward window.
        gameObject.SetActive(false);
        Control.Enable();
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

            if (value)
            {
                Control.Disable();
                Prepare();
                gameObject.SetActive(true);

                if (t)
                {
                    t.Show();
                } else {
                    OnShow();
                }
            } else if (t)
            {
                t.Hide();
            } else {
                OnHide();
            }
        }
    }

    public void doBoost()
    {
        // Closing afterward hides the window once the boost has been requested.
        EntityWharf.instance.boost();
        close();
    }
}
