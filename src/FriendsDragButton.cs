/*
 * Lets the player drag the friends panel (this object's parent) between its starting height and
 * zero, and opens the friends menu on press. Awake records the starting height as the closed
 * position. On release, Drop tweens the panel to one end. The collider stays off from press until
 * a tween finishes, so new presses are blocked mid-animation.
 */
using UnityEngine;

public class FriendsDragButton : MonoBehaviour {
	Transform mTrans;
	Transform mParent;
	Collider mCol;
	bool dragEnable = false;
	bool isDragging = false;
	float panelHeight = 0;
	
	public static FriendsDragButton instance;
	
	void Awake()
	{		
		instance = this;
		
		mCol = collider;
		
		mTrans = transform;
		mParent = mTrans.parent;
		
		panelHeight = mParent.localPosition.y;
	}
	
	public void OnPress (bool isPressed)
	{
		if (Traning.isEnabled(EnableAction.FRIENDS_OPEN, ""))
		{		
			dragEnable = true;
			if (!isPressed)
			{
				Drop();
			}
			else
			{				
				Control.GUIClick = true;
				isDragging = false;
				
				mCol.enabled = false;
				
				if (!GUID.instance.friendsMenu.visible)
				{
					GUID.instance.friendsMenu.visible = true;
				}
			}
		}
	}
	
	public void doClosePanel()
	{
		float dist = panelHeight - mParent.localPosition.y;
		
		// Shorter distances tween faster: with panelHeight -400 and the panel at 0, dist is -400
		// and the tween lasts 0.2 + 0.1 = 0.3 s.
		TweenPosition pos = TweenPosition.Begin(mParent.gameObject, dist * (-0.0005f) + 0.1f, new Vector3(0, panelHeight, 0));
		pos.onFinished=delegate(UITweener tween){
			GUID.instance.friendsMenu.visible = false; 
			if (!GUID.instance.townShopWindow.visible)
			{
				mCol.enabled = true;
			}
		};
	}
	
	public void doOpenPanel()
	{
		TweenPosition pos = TweenPosition.Begin(mParent.gameObject, mParent.localPosition.y * (-0.0005f) + 0.1f, new Vector3(0, 0, 0));
		pos.onFinished=delegate(UITweener tween){
			if (!GUID.instance.townShopWindow.visible)
			{
				mCol.enabled = true;
			}
		};
	}
	
	void OnDrag (Vector2 delta)
	{
		// In NGUI, IDs above -2 are the left mouse button and touches.
		if(	UICamera.currentTouchID > -2)
		{
			isDragging = true;
			if (dragEnable)
			{
				delta.x = 0;
				mParent.localPosition += (Vector3)delta * UIRoot.list[0].pixelSizeAdjustment;	
				// Reaching either end clamps the panel there and stops dragging until the next
				// press.
				if (mParent.localPosition.y > 0)
				{
					mParent.localPosition = new Vector3(0, 0, 0);
					dragEnable = false;
				}
				else if (mParent.localPosition.y < panelHeight)
				{
					mParent.localPosition = new Vector3(0, panelHeight, 0);
					dragEnable = false;
				}
			}
		}
	}
	
	void Drop ()
	{
		// A tap toggles the panel: below the halfway mark it opens, above it it closes. A drag
		// snaps to whichever end is nearer.
		if (mParent.localPosition.y < panelHeight/2)
		{
			if (isDragging)
			{
				doClosePanel();
			}
			else
			{
				doOpenPanel();
			}
		}
		else
		{
			if(isDragging)
			{
				doOpenPanel();
			}
			else
			{				
				doClosePanel();
			}
		}
	}
}
