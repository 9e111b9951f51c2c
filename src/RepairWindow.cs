/*
 * Fills a repair or start dialog for an entity's target state and, on confirmation, pays for the
 * state change. init records the entity and state name, then shows cost, time, title and an icon,
 * and lays out one IncItem per non-coin requirement. repair later looks up the same state by that
 * stored name. visible disables Control while the window is shown, and OnHide re-enables it;
 * OnHide runs directly only when there is no ShowHideTweener.
 */
using UnityEngine;
using System.Collections.Generic;

public class RepairWindow : MonoBehaviour {
	public IncItemsContainer Items;//UI element, plase in prefab
	
	/// <summary>
	/// Set by init, so RWButtonOk and RWCloseButton can reach the window only after init has run.
	/// </summary>
	public static RepairWindow instance;
	
	public EntityBase myEntity;
	public UILabel coinLabel;
	public UILabel timeLabel;
	public UILabel matText;
	public UILabel Label;
	public UILabel info;
	public UILabel coinText;
	public UILabel timeText;
	public UILabel butLabel;

	public StaticMovieClipBehaviour buildingIcon;
	public SpriteRenderer buildingIconspr;

	/// <summary>
	/// Kept across init calls: a null or empty pNewName leaves the previous name in place.
	/// </summary>
	private string newName;

	public void init (EntityBase pEntity,string pNewName) {
		instance = this;
		myEntity = pEntity;
		if(myEntity.audio)
			myEntity.audio.mute = false;
		if(pNewName != null && pNewName != string.Empty)
		{
			newName = pNewName;
		}
		// currentState may be null, and then the labels and items below keep their previous
		// contents.
		EntityStateType currentState = pEntity.GetStateByName(newName);
		int count = 0;
		Label.gameObject.SetActive(!Traning.Active);
		info.gameObject.SetActive(!Traning.Active);
		
		
		if(currentState != null)
		{
			timeLabel.text = Clocks.secToStr(currentState.timer);
			matText.text = Language.GetValue("NEED_MATERIALS");
			Label.text = Language.GetValue(myEntity.name);
			info.text = Language.GetValue(myEntity.name+"_INFO");
			count = 0;
			coinText.text = Language.GetValue("WORK_PRICE");

			buildingIconspr.gameObject.SetActive(false);
			buildingIcon.gameObject.SetActive(false);
			// Animated entities show their animation in buildingIcon. Others copy the sprite from
			// texturedObject, and if it has none, both icons stay hidden.
			if(myEntity.player != null)
			{
				buildingIcon.swf = myEntity.player.AnimationFile();
				buildingIcon.symbolName = myEntity.player.symbolName;
				buildingIcon.gameObject.SetActive(true);
			}
			else
			{
				SpriteRenderer tempSpr = myEntity.texturedObject.GetComponent<SpriteRenderer>();
				if(tempSpr != null)
				{
					buildingIconspr.sprite = tempSpr.sprite;
					buildingIconspr.gameObject.SetActive(true);
				}
			}
			
			// Shops get their own icon offset, scale and frame 5. Other entities use fixed values,
			// with a frame chosen by whether the current state is BROKEN.
			EntityShop shop = myEntity.GetComponent<EntityShop>();
			if(shop != null)
			{
				butLabel.text = Language.GetValue("REPAIR");
				timeText.text = Language.GetValue("TIME_REPAIR");
				buildingIcon.transform.localPosition = new Vector3(shop.spriteShift.x,shop.spriteShift.y,-25);
				buildingIcon.drawScale = shop.drawScale;
				buildingIcon.gotoAndStopFrame = 5;
			}
			else
			{
				if(newName == "mine")
					butLabel.text = Language.GetValue("STARTMINE");
				else
					butLabel.text = Language.GetValue("REPAIR");
				timeText.text = Language.GetValue("TIME_MINE");
				buildingIcon.transform.localPosition = new Vector3(-10,-105,-25);
				buildingIcon.drawScale = new Vector2(0.7f,0.7f);
				if(myEntity.currentState.plaintState == PlaintState.BROKEN)
				{
					buildingIcon.gotoAndStopFrame = 27;
				}
				else
				{
					buildingIcon.gotoAndStopFrame = 26;
				}
			}
			
			buildingIcon.Awake();
			
			
			
			// Two passes. The first counts the non-coin entries so the container can size itself,
			// and puts the coin amount in coinLabel. The second fills the active items in the same
			// order. With no coin entry, coinLabel keeps its old text.
			foreach(ItemPrice itPrice in currentState.requiredItems)
			{
				if(itPrice.typeName == "coin")
				{
					coinLabel.text = itPrice.count.ToString();
				}
				else
				{
					count++;
				}
			}
			Items.numItems = count;
			List<IncItem> buffer = Items.getItems();
			count = 0;
			foreach(ItemPrice itPrice in currentState.requiredItems)
			{
				if(itPrice.typeName != "coin")
				{
					buffer[count++].init(itPrice.typeName,itPrice.count);
				}
			}
		}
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
	
	void OnShow() {
		Traning.changeState(EnableAction.TOWNSHOP_REP_SHOW);
	}
	
	void OnHide() {
		gameObject.SetActive(false);
		Control.Enable();
	}
	
	public void repair()
	{
		EntityStateType currentState = myEntity.GetStateByName(newName);
		// The state is looked up again by newName, so it matches what init showed. If the player
		// lacks items, GUID gets the missing requirements and nothing is paid; the window hides in
		// both cases.
		if (PlayerItems.Enought(currentState.requiredItems)) {
			PlayerItems.pay(currentState.requiredItems, myEntity.gameObject);
			myEntity.ChangeState(newName);
			Traning.changeState(EnableAction.TOWNSHOP_REPAIR);
			Sections.changed = true;
		} else {
			GUID.instance.notEnought(currentState.requiredItems, myEntity, newName);
		}
		visible = false;
	}
}
