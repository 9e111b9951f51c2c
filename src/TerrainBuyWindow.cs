/*
 * One dialog reused for several messages. init sets it up to buy a closed terrain, while the other
 * setup methods turn it into a notice with a hidden price. ActInfo, Relock and link are set by
 * whichever setup ran last, and they decide what DoIt does and what happens on hide.
 */
using UnityEngine;

public class TerrainBuyWindow : MonoBehaviour {
	
	private closedTerrain myTerrain;
	public UILabel text;
	public UILabel label;
	public UILabel buttonLabel;
	public UILabel price;
	public GameObject icon;
	
	/// <summary>
	/// True only after init, and makes DoIt buy myTerrain.
	/// </summary>
	private bool ActInfo;
	/// <summary>
	/// Set only by NETerrs, and makes OnHide point the camera at Terrains.actualTab.
	/// </summary>
	private bool Relock = false;
	/// <summary>
	/// Non-empty only through MSG; DoIt then opens it and quits the application.
	/// </summary>
	private string link = string.Empty;
	
	public void init(closedTerrain pTerr)
	{
		myTerrain = pTerr;
		price.gameObject.SetActive(true);
		icon.SetActive(true);
		// Only the first coin entry is shown, and without one, price keeps its old text.
		foreach(ItemPrice it in myTerrain.price)
		{
			if(it.typeName == "coin")
			{
				price.text = it.count.ToString();
				break;
			}
		}
		text.text = Language.GetValue("EXPAND_TERRITORY_TEXT_"+myTerrain.terrainNumber);
		label.text = Language.GetValue("EXPAND_TERRITORY");
		buttonLabel.text = Language.GetValue("EXPAND_TERRITORY_ACT");
		ActInfo = true;
		Relock = false;
	}
	
	public void NELevel(int level)
	{
		label.text = Language.GetValue("EXPAND_TERRITORY");
		text.text = Language.GetValue("EXPAND_TERRITORY_FAIL",level.ToString());
		buttonLabel.text = Language.GetValue("CLOSE");
		price.gameObject.SetActive(false);
		icon.SetActive(false);
		ActInfo = false;
		Relock = false;
		link = string.Empty;
	}
	
	public void NETerrs()
	{
		label.text = Language.GetValue("EXPAND_TERRITORY");
		text.text = Language.GetValue("EXPAND_TERRITORY_ELDERS");
		buttonLabel.text = Language.GetValue("CLOSE");
		price.gameObject.SetActive(false);
		icon.SetActive(false);
		ActInfo = false;
		Relock = true;
		link = string.Empty;
	}
	
	public void DisabledYeld(string pName, string pText)
	{
		label.text = Language.GetValue(pName);
		text.text = pText;
		buttonLabel.text = Language.GetValue("CLOSE");
		price.gameObject.SetActive(false);
		icon.SetActive(false);
		ActInfo = false;
		Relock = false;
		link = string.Empty;
	}
	
	/// <summary>
	/// Same as DisabledYeld, with a city title and a level message.
	/// </summary>
	public void QuartLev(int pLevel)
	{
		DisabledYeld("EXPAND_CITY",Language.GetValue("EXPAND_CITY_FAIL",pLevel.ToString()));
	}
	
	public void BuildLev(int pLevel)
	{
		label.text = Language.GetValue("WHARF_NAME");
		text.text = Language.GetValue("BULDING_LVL_FAIL",pLevel.ToString());
		buttonLabel.text = Language.GetValue("CLOSE");
		price.gameObject.SetActive(false);
		icon.SetActive(false);
		ActInfo = false;
		Relock = false;
		link = string.Empty;
	}
	
	public void MSG(string pTitle,string pText,string goButtonText = "", string pLink = "")
	{
		label.text = pTitle;
		text.text = pText;
		price.gameObject.SetActive(false);
		icon.SetActive(false);
		ActInfo = false;
		Relock = false;
		link = pLink;
		// A custom button text is used only when both a link and that text are given; otherwise
		// the button reads CLOSE.
		if(pLink != string.Empty && goButtonText != string.Empty)
			buttonLabel.text = goButtonText;
		else
			buttonLabel.text = Language.GetValue("CLOSE");
	}
	
	public bool visible {
		get { return gameObject.activeSelf; }
		set {
			ShowHideTweener anim = GetComponent<ShowHideTweener>();
			if (value) {
				Control.Disable();
				
				gameObject.SetActive(true);
				
				if (anim) {
					anim.Show();
				}
			} else {
				if (anim) {
					anim.Hide();
				} else {
					OnHide();
				}
			}
		}
	}
	
	/// <summary>
	/// With neither ActInfo nor a link, DoIt does nothing.
	/// </summary>
	public void DoIt()
	{
		if(ActInfo)
		{
			myTerrain.buy();
		}
		else if(link != string.Empty)
		{
			Application.OpenURL(link);
			Application.Quit();
		}
	}
	void OnHide() {
		gameObject.SetActive(false);
		Control.Enable();
		// Checked after Control is re-enabled, and only when a tab exists.
		if(Relock && Terrains.actualTab != null)
		{
			IsoCameraMove.SetTarget(Terrains.actualTab,false);
		}
	}
}
