/*
 * Shows one buyable entry in the shop list. The type setter fills the labels and icon from a
 * ShopType and greys the entry out when that type carries a disabled reason. A press resets the
 * purchase state and lets the shop scroll. A leftward drag past 200 UI units, or any drag while
 * Traning is active, adds the entity through PlayerEntities and stops shop dragging, at most once
 * per press.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour
{

	public UISprite bg;
	public UISprite icon;
	public UISprite coin;
	public UILabel priceLabel;
	public UILabel countLabel;
	public UILabel nameLabel;
	public UILabel textLabel;

	ShopType myType;
	/// <summary>
	/// Guards against adding more than one entity per press; OnPress clears it.
	/// </summary>
	bool isBuyed = false;
	/// <summary>
	/// Horizontal drag summed since the last press, in screen pixels before the root's size
	/// adjustment.
	/// </summary>
	float xPos = 0;


	bool isAvalible = true;

	public bool avalible {
		get { return isAvalible; }

		set {
			// Returning early skips recolouring and re-toggling when the state is unchanged.
			if (isAvalible == value)
				return;
			isAvalible = value;
			if (value) {
				icon.color = bg.color =  Color.white;
				coin.gameObject.SetActive(true);
				countLabel.gameObject.SetActive(true);
				priceLabel.gameObject.SetActive(true);
			}
			else {
				// Unavailable look: the background is half transparent, the icon is darkened and
				// the price and count are hidden.
				bg.color = new Color(1, 1, 1, 0.5f);
				icon.color =  new Color(0.65f, 0.65f, 0.65f, 1);
				coin.gameObject.SetActive(false);
				countLabel.gameObject.SetActive(false);
				priceLabel.gameObject.SetActive(false);
			}
		}
	}
	
	void OnPress(bool isPressed)
	{
		if (isPressed) {
			Control.GUIClick = true;
			isBuyed = false;
			xPos = 0;
			Shop.instance.endbleDragging(true);
		}
	}
	
	
	bool collisions {
		get {
			var col = collider;
			if (col != null) {
				return col.enabled;
			}
			else 
				return false; 
		}
		set {
			var col = collider;
			if (col != null) {
				col.enabled = value;
			}
		}
	}


	void OnDrag(Vector2 delta) {
		if (!Traning.isEnabled(EnableAction.SHOP_BUY, myType.name))
			return;
		xPos += delta.x;
		if (!isBuyed) {
			// pixelSizeAdjustment turns screen pixels into UI units. For example, a -250 px drag
			// at 0.8 gives exactly -200, which is not below -200, so it does not buy yet.
			if ((xPos * UIRoot.list[0].pixelSizeAdjustment < -200) || Traning.Active)
			{
				// A type with a disabled reason never buys, but the drag keeps adding to xPos.
				if (myType.disabled == null) {
					var o = PlayerEntities.AddEntity(this, myType.name, true);
					var e = o.GetComponent<EntityBase>();
					if (e)
						e.shopItem = myType;
					isBuyed = true;
					Shop.instance.endbleDragging(false);
				}
			}
		}
	}
	
	
	
	public ShopType type {
		get { return myType;}
		set { 
			myType = value;
			priceLabel.text = myType.priceVal.ToString();
			countLabel.text = myType.countVal;
			nameLabel.text = myType.localeName;
			textLabel.text = myType.localeInfo;
			// Availability follows only whether ShopTable.getTypes left a disabled reason on this
			// type.
			if (type.disabled!=null)
					avalible = false;				
			else
				avalible = true;
				
			icon.spriteName = myType.name;
			icon.MakePixelPerfect();
		}
	}
	
	
}
