/*
 * Builds the production panel for one entity. init sizes a TaskItemsContainer to the entity's slot
 * count, copies the current job into mainItem and the queued jobs into the slots, and can offer a
 * ruby-priced button that adds a slot. Buying a slot raises stackSlotAvail and runs init again,
 * which rebuilds the whole panel from the entity. Update shows the boost price every frame, and
 * doBoost boosts the entity and closes all interfaces. TaskMenuTween fades the widgets in and
 * drops the job icons into place.
 */
using UnityEngine;
using System.Collections.Generic;
public class TaskMenu : MonoBehaviour
{
	public Transform Background;
	public Transform Label;
	public TaskItemsContainer TaskItems;
	public TaskItem mainItem;
    public RubyButton extendButton;
    public UILabel boostPrice;
    public UISprite rubyIcon;
	EntityBase myEntity = null;

    public static TaskMenu instance = null;

	public void init(EntityBase es, bool showTween = true)
	{
        instance = this;

		// myEntity must be set before slotCount, because the slotCount setter reads StackSlotMax
		// from it.
		myEntity = es;

        slotCount = es.stackSlotAvail;
		List<TaskItem> slots = TaskItems.getItems();
        Label.gameObject.SetActive(!Traning.Active);
        mainItem.timeLabel.gameObject.SetActive(!Traning.Active);
        if(es.currentState != null)
        {
	    	mainItem.setSprite(es.currentState.iconName);
            mainItem.time = es.currentTimer - Clocks.time;
            mainItem.ShowButton();
            int drops = es.currentState.dropCount();
            if(drops > 1)
            {
                mainItem.count.gameObject.SetActive(true);
                mainItem.x.gameObject.SetActive(true);
                mainItem.count.text = drops.ToString();
            }
            else
            {
                mainItem.count.gameObject.SetActive(false);
                mainItem.x.gameObject.SetActive(false);
            }
		}
		else
		{
			mainItem.setSprite(string.Empty);
		}
		Label.GetComponent<UILabel>().text = Language.GetValue(es.gameObject.name, string.Empty, string.Empty);
		for(int i = 0, n = slots.Count; i < n; ++i)
		{
			// Slots come back top row first and then bottom row, so queued job i fills the i-th
			// position in that order. Slots beyond the queue are blanked.
			if(es.jobStack != null && i < es.jobStack.Count)
			{
		    	slots[i].setSprite(es.jobStack[i]);
                EntityStateType state = es.GetStateByName(es.jobStack[i]);
                if(state.dropCount() > 1)
                {
                    slots[i].count.gameObject.SetActive(true);
                    slots[i].x.gameObject.SetActive(true);
                    slots[i].count.text = state.dropCount().ToString();
                }
                else
                {
                    slots[i].count.gameObject.SetActive(false);
                    slots[i].x.gameObject.SetActive(false);
                }
			}
			else
			{
				slots[i].setSprite(string.Empty);
                slots[i].count.gameObject.SetActive(false);
                slots[i].x.gameObject.SetActive(false);
			}
		}

		if(showTween)
		{
	        initSlotUp();
            ShowHideTweener tw = GetComponent<ShowHideTweener>();
            if(tw)                
                tw.Show();
		}
	}

    void initSlotUp()
    {
        if (extendButton != null)
        {
            NGUITools.SetActive (extendButton.gameObject, slotCount < myEntity.StackSlotMax);
            // The price doubles for each slot above the base. With slotCount 4 and stackSlotBase 2
            // it is 2^2 * 10 = 40 rubies. A negative result after the cast falls back to 10.
            int price = (int)Mathf.Pow(2, slotCount - myEntity.stackSlotBase) * 10;
            if(price < 0)
                price = 10;
            extendButton.init("expand", 1, price);
            // Removing the handler before adding it keeps exactly one buySlot subscription, even
            // though init runs again after every purchase.
            extendButton.ClickEvent -= new ClickHandler(buySlot);
            extendButton.ClickEvent += new ClickHandler(buySlot);
        }
    }

	int slotCount{
		get{ return TaskItems.numItems;}
		set
		{
			TaskItems.numItems = value;
            // The width is one cell per full column of two slots, plus one more cell for the
            // expand button while slots can still be bought, plus a fixed 373. With value 3,
            // StackSlotMax 5 and CellWidth 190 this gives (1 + 1) * 190 + 373 = 753. The label is
            // then centred, and the panel is shifted left by half that width.
            Background.localScale = new Vector3((Mathf.Floor(value / 2f) + (myEntity.StackSlotMax > value ? 1 : 0)) * TaskItems.CellWidth + 373f, Background.localScale.y, 1);
            Label.localPosition = new Vector3(Background.localScale.x / 2, Label.localPosition.y, 0);
            transform.localPosition = new Vector3(-Background.localScale.x / 2, transform.localPosition.y, 0);
		}
	}

	List<TaskItem> getSlots()
	{
		return TaskItems.getItems();
	}

    void buySlot()
    {
        NerdFlurry.log("Monetization - Additional Production Slot Purchase", NerdFlurry.str("Building ID",myEntity.name) + NerdFlurry.num("Slot ID", slotCount) + NerdFlurry.num("Rubies", extendButton.price) + NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies() + NerdFlurry.totalTime() + NerdFlurry.levTime(), false);
        NerdFlurry.log("Monetization - Additional Production Slot Purchase - "+myEntity.name, NerdFlurry.num("Slot ID", slotCount) + NerdFlurry.num("Rubies", extendButton.price) + NerdFlurry.userLevel() + NerdFlurry.userCoins() + NerdFlurry.userRubies() + NerdFlurry.totalTime() + NerdFlurry.levTime(), false);

        myEntity.stackSlotAvail++;
        slotCount++;
        init(myEntity);        
    }

    public void doBoost()
    {
        if(myEntity)
            myEntity.boost();
        Control.instance.closeAllInterfaces();
    }

    void Update()
    {
        string res = myEntity.boostPrice().ToString();
        // A price of zero shows the FREE text and hides the ruby icon. Any other price is padded
        // with trailing spaces to at least four characters, so 25 becomes "25  ".
        if(res == "0")
        {
            boostPrice.text = Language.GetValue("FREE", string.Empty, string.Empty);
            if(rubyIcon.gameObject.activeSelf)
                rubyIcon.gameObject.SetActive(false);
        }
        else
        {
            while(res.Length < 4)
                res += " ";
            boostPrice.text = res;
            if(!rubyIcon.gameObject.activeSelf)
                rubyIcon.gameObject.SetActive(true);
            
        }
    }
}

public class TaskMenuTween: ShowHideTweener
{
    public override void Show()
	{
		Color tempColor = new Color(1, 1, 1, 0.5f);
        float delta = 0f;
        foreach(UIWidget widget in GetComponentsInChildren<UIWidget>())
        {
            // Widgets that already have a tween are skipped, so reopening the panel mid-animation
            // does not restart them.
            if(Holoville.HOTween.HOTween.GetTweenersByTarget(widget,false).Count == 0)
            {
                widget.color = tempColor;
                Holoville.HOTween.HOTween.To(widget,0.5f, new Holoville.HOTween.TweenParms().Prop("color", Color.white));
                if( ((widget.name == "Sprite")&&(widget.gameObject.activeSelf))  )
                {
                    // Each active widget named Sprite drops in from 50 units above, and each one
                    // takes 0.07 s less than the one before: 0.63 s, then 0.56 s, then 0.49 s, and
                    // so on.
                    delta +=0.07f;
                    Holoville.HOTween.HOTween.From(widget.transform, 0.7f-delta, new Holoville.HOTween.TweenParms().Prop("localPosition", widget.transform.localPosition+new Vector3(0, 50, 0)).Ease(Holoville.HOTween.EaseType.EaseOutBack));
                }
            }
        }
	}
	
	public override void Hide()
	{}
}
