/*
 * Drives an experience bar from the player's experience. Awake subscribes to the player's static
 * experience-change event and refreshes once straight away. Each change pushes the progress, the
 * experience text and the level into the widgets. The progress setter turns a 0–100 value into the
 * fill sprite's horizontal scale.
 */
using UnityEngine;

public class ExpBar : MonoBehaviour {

    public UISprite Fill;
    public float FillMaxWitdh;
    public float FillMinWidth;
    
    private Transform mFillTrans;
    private float mProgress;
    private float FillWidth;
    public static ExpBar instance;

    public UILabel expLabel;
    public UILabel levelLabel;

    // Use this for initialization
    void Awake()
    {
        instance = this;
        Player.ExperienceChangeEvent += OnExperienceChange;
        mFillTrans = Fill.transform;
        // Width range the fill grows across above its minimum.
        FillWidth = FillMaxWitdh-FillMinWidth;

        OnExperienceChange();
    }

    void OnDestroy()
    {
        // Unsubscribes so the static event no longer references this destroyed bar.
        Player.ExperienceChangeEvent -= OnExperienceChange;
    }

    void OnResize()
    {

    }

    void OnExperienceChange()
    {
        progress = PlayerExperience.GetProgress(Player.instance.experience);
        expLabel.text = PlayerExperience.getLabel(Player.instance.experience);
        levelLabel.text = Player.instance.level.ToString();
    }
    
    public float progress
    {
        get { return mProgress; }
        set
        {
            mProgress = value;

            if (Fill == null || mFillTrans == null) return;

            // At zero or below the sprite is hidden and its last scale is left unchanged.
            if (mProgress <= 0f)
            {
                Fill.enabled = false;
            }
            else
            {
                Fill.enabled = true;
            }

            if (mProgress > 0f)
            {
                // Progress is read as a percentage. With Min 10, Max 210 and progress 50, x is
                // 50*0.01*200+10 = 110. The y scale is fixed at 64.
                mFillTrans.localScale = new Vector3((mProgress * 0.01f * FillWidth)+FillMinWidth, 64f, 1f);
            }
                
        }
    }
}
