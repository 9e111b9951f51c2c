/*
 * Dialog for a mob's request. init fills it from the entity's current state: the first required
 * item with the player's count of it, localized texts and the first drop's maxCount as reward.
 * Tourists get a countdown bar fed from EntityWharf and no reject button; other entities get the
 * reject button instead. The visible setter shows and hides through a ShowHideTweener when there
 * is one, which calls back OnShow or OnHide by message; without one, hiding is immediate.
 */
using UnityEngine;

public class QuestWindow : MonoBehaviour 
{
	[System.NonSerialized]
	public EntityBase es;
	public UISprite good;
	public UISprite face;
	public UILabel dialogText;
	public UILabel dialogName;
	public UILabel reqCount;
	public UILabel count;
    public UILabel reward;
    public UILabel butSell;
    public UILabel butWait;
    public UILabel butRej;

	public UISprite done;
	public UISprite fill;
	private Transform mFillTrans;
	public float fillMaxWitdh;
	public float fillMinWidth;
	private float fillWidth;
	private float mProgress = 0.0f;
	public UILabel timeLabel;
	public UILabel timeName;
	
	public static QuestWindow instance;

	void Awake() 
	{
		instance = this;
		mFillTrans = fill.transform;
		// fillWidth is the scale range between the empty and full bar.
		fillWidth = fillMaxWitdh - fillMinWidth;
		// Needs mFillTrans assigned just above, as the setter scales it; 0 hides the bar.
		progress = 0f;
	}

	public void init(EntityBase pEntityState)
	{
		es = pEntityState;
		if(es.currentState.requiredItems.Length>0)
		{
            // timer
            if (es.GetType() == typeof(EntityTourist))
            {
                fill.gameObject.transform.parent.gameObject.SetActive(true);
                butRej.transform.parent.gameObject.SetActive(false);
                timeName.text = Language.GetValue("TIME_TO_ESCAPE");
            }
            else
            {
                fill.gameObject.transform.parent.gameObject.SetActive(false);
                butRej.transform.parent.gameObject.SetActive(true);
                butRej.text = Language.GetValue("MOB_NOPE");
            }
			ItemPrice item = es.currentState.requiredItems[0];
			int playerCount = PlayerItems.itemCount(item.typeName);

			// Texts are looked up by key built from the entity's name, e.g. "DIALOG_" plus the
			// name.
			dialogText.text = Language.GetValue("DIALOG_" + es.name);
			dialogName.text = Language.GetValue("NAME_" + es.name);
            butSell.text = Language.GetValue("MOB_OK");
            butWait.text = Language.GetValue("MOB_WAIT");
			face.spriteName = es.name;
			face.MakePixelPerfect();
			// Enlarged 1.4 times relative to the scale left by MakePixelPerfect.
			face.transform.localScale = new Vector3(face.transform.localScale.x * 1.4f, face.transform.localScale.y * 1.4f, 1f);
			reqCount.text = item.count.ToString() + " /";
			count.text =  playerCount.ToString();
			// The count turns red-orange while the player has fewer than required, white
			// otherwise.
			count.color = ( item.count > playerCount ) ? new Color(1f,0.2f, 0f, 1f) : Color.white;

			good.spriteName = item.typeName;
			good.MakePixelPerfect();
		}
		else 
		{
			Debug.Log("Have no drop!");
		}

        if (es.currentState.dropItems.Length > 0)
        {
            reward.text = es.currentState.dropItems[0].maxCount.ToString();
        }
	}

	public void CancelQuest()
	{		
		// Skips when no entity has been bound yet.
		if(es)
			es.NextState();
	}
	
	public bool visible {
		get 
        {
            return gameObject.activeSelf;
		}
		set { 
			var tw = GetComponent<ShowHideTweener>();
			if (value)
			{
				NGUITools.SetActive (this.gameObject, true); 
				if(tw)
				{
					tw.Show();
				}
			}
			else 
			{
				if (tw)
				{
					tw.Hide();
				}
				else
				{
					OnHide();
				}
			}
		}
	}
	
	void OnShow()
	{
		Traning.changeState (EnableAction.MOB_QUEST_OPEN);
	}
	
	void OnHide()
	{
		NGUITools.SetActive (this.gameObject, false); 
        Control.Enable();
	}

	void FixedUpdate()
	{
		// The bar is active only for tourists, so the wharf timer is polled only then, once per
		// fixed step.
		if(fill.gameObject.transform.parent.gameObject.activeSelf)
        {
            timeLabel.text = EntityWharf.instance.timeToReady();
			progress = EntityWharf.instance.percent;
        }
	}
	
	public float progress 
	{
		get { return mProgress; }
		set 
		{
			mProgress = value;
			if (mProgress <= 0) 
			{
				mFillTrans.gameObject.SetActive(false);
			}
			else
			{
				mFillTrans.gameObject.SetActive(true);
			}
			// A percent from 0 to 100 maps to an x scale between min and max: 50 with min 10 and
			// max 210 gives 50 * 0.01 * 200 + 10 = 110; y stays 64.
			mFillTrans.localScale = new Vector3(mProgress * 0.01f * fillWidth + fillMinWidth,64f,1);
		}
	}
}
