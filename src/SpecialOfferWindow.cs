/*
 * Builds the special-offer popup. SpecWindow.Init fills up to two items from BankAssets goods on a
 * page, localises the labels and logs the opening. Update then refreshes a countdown bar and label
 * about once a second from SpecialOffer's validThru and Clocks.time. The visible property shows or
 * hides the window through an optional ShowHideTweener, disabling Control while it is shown and
 * re-enabling it in OnHide. SpecCloser hides the offer on click, and virtualBonus pairs a name
 * with a count.
 */
using UnityEngine;

//класс объекта, связанного с виртуальными покупками
public class virtualBonus
{
	public string name;
	public int count;
	public virtualBonus(string pName, int pCount)
	{
		name=pName;
		count=pCount;
	}
}

public class SpecCloser:MonoBehaviour
{
	void OnClick()
	{
		SpecialOffer.hideOffer();
	}
}

public class SpecWindow : MonoBehaviour
{
	public GameObject ItemsContainer;
	public UILabel title;
	public UILabel limiTime;
	public UISlicedSprite filler;
	public UISlicedSprite fillBg;
	public UILabel timeLabel;
	public SpecialItem item1;
	public SpecialItem item2;
	
	float dt;
	
	void Update()
	{
		dt+=Time.deltaTime;
		
		if (dt>1)
		{
			// Subtracting one rather than zeroing keeps the leftover, so refreshes stay about a
			// second apart.
			dt--;
			
			long timeLeft = SpecialOffer.instance.validThru-Clocks.time;
			if (timeLeft<0)
				timeLeft=0;
			
			// Example: 1800 s left of a 3600 s offer gives perc 0.5; with a background scale of
			// 214 the filler becomes (214-14)*0.5 = 100.
			float perc = (float)timeLeft/(float)SpecialOffer.instance.offer.offerTime;
			
			Vector3 scl = filler.transform.localScale;
			
			scl.x = (fillBg.transform.localScale.x-14f)*perc;
			filler.transform.localScale = scl;
				
			timeLabel.text = Clocks.secToStr(timeLeft);
		}
	}
	
	
	public void Init(string pPage)
	{
		Debug.Log(pPage);
		
		int first = -1;
		int last = -1;
		
		// first keeps the first good on pPage and last the last, so goods between them are never shown.
		for (int i = 0; i < BankAssets.virtualGoods.Count; i++) 
		{
			if (pPage==BankAssets.virtualGoods[i].page)
			{
				if (first==-1)
				{
					first=i;
				}
				else 
				{
					last = i;
				}
			}
		}
		
		// With a single matching good, last stays -1, so only item1 is filled.
		if (last>0)
		{
			item1.init(BankAssets.virtualGoods[first]);
			if (item2!=null)
				item2.init(BankAssets.virtualGoods[last]);
		}
		else
		{
			item1.init(BankAssets.virtualGoods[first]);
		}
		

		title.text = Language.GetValue("BANK_SPECIAL");
		limiTime.text = Language.GetValue("LIMITED_TIME");
		
		NerdFlurry.log("UI - Special Offer Opened", 
					   NerdFlurry.str("Tab", pPage)+NerdFlurry.userLevel()+NerdFlurry.userCoins()+NerdFlurry.userRubies()+NerdFlurry.totalTime()+NerdFlurry.levTime());
		
		NerdFlurry.log("UI - Special Offer Opened "+pPage, 
					   NerdFlurry.userLevel()+NerdFlurry.userCoins()+NerdFlurry.userRubies()+NerdFlurry.totalTime()+NerdFlurry.levTime());

		// Makes the next Update refresh at once rather than a second later.
		dt = 1f;
	}
	
	public bool visible
    {
    	get { return gameObject.activeSelf; }
    	set 
    	{
			ShowHideTweener sht = GetComponent<ShowHideTweener>();
    		if ( value == true )
			{
				Control.Disable();
				gameObject.SetActive(true);
				if (sht) sht.Show();
			}
			else
			{
				if (sht) sht.Hide();
					else OnHide();
			}
				
		}
    }
	
	void OnHide()
    {
		gameObject.SetActive(false);
		Control.Enable();
    }
}
