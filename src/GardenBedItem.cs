/*
 * Each GardenBedItem is one cell of a seed or factory menu. init fills it from a menuState: below
 * minLevel it shows a level label and is greyed out; otherwise it shows a multiplier or an
 * owned-item count. Pressing saves the icon's rest position and may show a hint for myItem.
 * Dragging moves the icon under DragDropRoot and makes this cell Control.instance.activeItem.
 * Releasing calls Drop, which asks the seed menu to check the drop, and Hide then puts the icon
 * back. The small positioner component only holds a busy flag and an object reference.
 */
using UnityEngine;

public class positioner : MonoBehaviour
{
    public bool busy = false;
    public GameObject myObject;
}

public class GardenBedItem : MonoBehaviour
{
	public string sowName="wheat";
	
	public UISprite icon;
    public UISprite bg;
	
	public PlaintState useInState;
	
	private Transform mTrans;
	private Transform mIconTrans;
	public bool mIsDragging = false;
	
	private bool isAvalible = true;
	
	/// <summary>
	/// Setting false disables the collider, so the cell gets no further presses or drags, and dims
	/// the icon and background; setting true restores both to white.
	/// </summary>
	public bool avalible
	{
		set
		{
			isAvalible = value;
			
			if(value)
			{
				collider.enabled = true;
				icon.color = bg.color= Color.white;
			}
			else
			{
				collider.enabled = false;
				icon.color = new Color(0.58f, 0.58f, 0.58f, 0.58f);
                bg.color = new Color(1f, 1f, 1f, 0.31f);
			}
		}
		
		get
		{
			return isAvalible;
		}
	}
	
	void Awake()
	{
		mTrans = transform;
		mIconTrans = icon.transform;
	}
	
	private Vector3 startpos;
	
	public GameObject myItem;
	
	public void init(menuState state, EntityTypes whoCall)
	{
		NGUITools.SetActive(gameObject, true);
		icon.depth = 20;
		sowName=state.name;
		icon.spriteName = (state.icon != null) ? state.icon : state.name;

		count.password = false;
		
		icon.MakePixelPerfect();
		myItem = state.obj;
		useInState = state.state;
		whoItem = whoCall;
		
		// A prototype object that already belongs to a building is cleared, so pressing this cell
		// shows no hint for it.
		if (myItem != null)
		{
			EntityBase eb = myItem.GetComponent<EntityBase>();
			if (eb != null && eb.myBuilding != string.Empty)
				myItem = null;
		}
		
		if(Player.instance.level < state.minLevel)
		{
			count.text = Language.GetValue("LEV",state.minLevel.ToString(),string.Empty);
			avalible = false;
			NGUITools.SetActive(count.gameObject, true);
			NGUITools.SetActive(x.gameObject, false);
			NGUITools.SetActive(mult.gameObject, false);
		}
		else
		{
			avalible = true;
			
			if (whoCall == EntityTypes.FACTORY)
			{
				// count is text, so a state count of "3" shows the x sign and "3", while "1" hides
				// both.
				if (state.count != "1")
				{
                    NGUITools.SetActive(x.gameObject, true);
                    NGUITools.SetActive(mult.gameObject, true);
					mult.text = state.count;
				}
				else
				{
                    NGUITools.SetActive(x.gameObject, false);
                    NGUITools.SetActive(mult.gameObject, false);
				}

                NGUITools.SetActive(count.gameObject, false);
			}
			else
			{
				// crop menu
                NGUITools.SetActive(x.gameObject, false);
                NGUITools.SetActive(mult.gameObject, false);
				if (state.state == PlaintState.READY)
				{
					//crop item
					NGUITools.SetActive(count.gameObject, false);
				}
				else
					NGUITools.SetActive(count.gameObject, true);
				
				// Crop cells count the player's items by the icon shown, which is the state name only
				// when the state has no icon.
				count.text = PlayerItems.itemCount(icon.spriteName).ToString();
			}
		}
	}
	
	public UILabel count;
	public UILabel x;
	public UILabel mult;
	
	private bool hintShown = false;
	
	public void Hide()
	{
		mIsDragging = false;
		// Returns the icon from DragDropRoot to this cell, at the local position OnPress saved.
		mIconTrans.parent = this.transform;
        mIconTrans.localPosition = startpos;
        if (this.hintShown)
            GUID.Hint.visible = false;
		Control.instance.activeItem = null;
	}
	
	void Drop()
	{
		icon.depth = 20;
		
		GUID.SeedMenu.CheckDrop();
		Hide();
	}
	
	public void UpdatePosition()
	{
		// pixSize is the static scale OnDrag caches from the first UIRoot; it turns screen pixels
		// into UI units.
		mIconTrans.localPosition = Input.mousePosition * pixSize;
	}
	
	private static float pixSize;
	
	void OnDrag (Vector2 delta)
	{
		// NGUI gives mouse buttons negative touch IDs (-1 left, -2 right, -3 middle), so this
		// accepts touches and the left button. The mIsDragging check means only the first drag
		// event of a press sets up the drag.
		if (UICamera.currentTouchID > -2 && Traning.isEnabled(EnableAction.FACTORY_ADD) && !mIsDragging)
		{
            if (this.hintShown)
                GUID.Hint.visible = false;
			icon.depth = 99;
			
			mIsDragging = true;
			mIconTrans.parent = DragDropRoot.root;
			// Sends CheckDrag to the parent and all its children; receivers are optional.
			mTrans.parent.BroadcastMessage("CheckDrag", SendMessageOptions.DontRequireReceiver);
			
			Control.instance.activeItem = this;

			pixSize = UIRoot.list[0].pixelSizeAdjustment;
		}
	}
	
	
	void OnPress (bool isPressed)
	{
		if(Traning.isEnabled(EnableAction.FACTORY_ADD))
		{
			// Cleared on both press and release, so a new press never starts in a dragging state.
			mIsDragging = false;
			if (!isPressed)
			{
				Drop();
			}
			else
			{
                Control.GUIClick = true;
				startpos = mIconTrans.localPosition;

				if (myItem != null)
				{
					bool showed = GUID.Hint.init(myItem.GetComponent<EntityBase>(), sowName);

                    if (showed)
                    {
                        this.hintShown = true;
                        // Converts the cell's world position into the hint parent's local space
                        // and keeps the hint's own z.
                        Vector3 pt = GUID.Hint.transform.parent.InverseTransformPoint(mTrans.position);
                        GUID.Hint.transform.localPosition = new Vector3(pt.x, pt.y, GUID.Hint.transform.localPosition.z);

                        GUID.Hint.visible = true;
                    }
					else
					{
						GUID.Hint.visible = false;
					}
				}
			}
		}
	}
	
	public EntityTypes whoItem;
}
