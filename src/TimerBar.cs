/*
 * Progress panel for one entity. init sets the target and its name label and plays the show tween.
 * Update then polls the target every frame for time left, percent and boost price, and closes the
 * panel at 100 percent. Closing deactivates the panel and clears the target, which stops the
 * polling.
 */
using UnityEngine;

public class TimerBar : MonoBehaviour
{
	public UISprite Fill;
    public float FillMaxWitdh;
    public float FillMinWidth;
	
	public UILabel nameLabel;
    public UILabel timeLabel;
    public UILabel costLabel;

    public UISprite rubyIcon;
	
	private Transform mFillTrans;
	private float mProgress = 0f;
    private float FillWidth = 0;
	
	public float progress
	{
		get
		{
			return mProgress;
		}
		set
		{
			mProgress = value;
			
			if(mProgress <= 0) 
				mFillTrans.gameObject.SetActive(false);
			else
				mFillTrans.gameObject.SetActive(true);
				
			// Width maps 0 to 100 onto FillMinWidth to FillMaxWitdh: with 20 and 220, progress 50
			// gives 120. mFillTrans must already be set, which is why Awake assigns it before the
			// first use.
			mFillTrans.localScale = new Vector3(mProgress * 0.01f * FillWidth + FillMinWidth, 64f, 1f);
		}
	}

    public static TimerBar instance;
    private EntityBase myTarget;

    void Awake()
    {
        mFillTrans = Fill.transform;
        FillWidth = FillMaxWitdh - FillMinWidth;
        progress = 0;
        instance = this;
    }

    public void init(EntityBase pEntity)
    {
        myTarget = pEntity;
        // Fruit states are named after the entity; other states are named after the state.
        if (myTarget.currentState.name == "fruit")
        {
            nameLabel.text = Language.GetValue(myTarget.name, string.Empty, string.Empty);
        }
        else
        {
            nameLabel.text = Language.GetValue(myTarget.currentState.name, string.Empty, string.Empty);
        }

        ShowHideTweener showTweener = GetComponent<ShowHideTweener>();
        if (showTweener)
            showTweener.Show();
    }

    public void close()
    {
        OnHide();
    }

	void Update()
    {
		if (myTarget != null)
        {	
			timeLabel.text = myTarget.timeToReady();
            progress=myTarget.percent;
			string str = myTarget.boostPrice().ToString();
			
			// A price of 0 shows the FREE text and hides the ruby icon.
			if (str == "0")
			{
				costLabel.text = Language.GetValue("FREE",string.Empty,string.Empty);
				
				if (rubyIcon.gameObject.activeSelf)
					rubyIcon.gameObject.SetActive(false);
			}
			else
			{
				// pad string to 4 characters
				for (; str.Length < 4; str += " ");
				
				costLabel.text = str;

				if (! rubyIcon.gameObject.activeSelf)
					rubyIcon.gameObject.SetActive(true);
			}

            if (progress >= 100.0f)
            {
                // The entity is asked to open its menu when its state changes.
                myTarget.openMenuOnStateChange = true;
                close();
            }
		}
	}


    void OnShow()
    {
		Traning.changeState(EnableAction.ENTITY_TIMER_SHOW);
    }

    void OnHide()
    {
		NGUITools.SetActive(gameObject, false);
        myTarget = null;
    }

    public void doBoost()
    {
        if(myTarget) myTarget.boost();
        close();
    }
}
