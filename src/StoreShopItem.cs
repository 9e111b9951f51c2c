/*
 * Lets the player drag an item sprite out of the town shop list to put it up for sale. While
 * dragging, the sprite follows the touch and the horizontal travel is summed. On release, a
 * leftward travel beyond 200 UI units calls TownShop.addToSell, and the sprite snaps back either
 * way.
 */
using UnityEngine;

public class StoreShopItem : MonoBehaviour
{
    public UISprite item;
    public UILabel count;

    private float xPos=0;
    private static float pixSize;
	

    void OnDrag(Vector2 delta) {
        if (!Traning.isEnabled(EnableAction.TOWNSHOP_ADD, item.spriteName))
            return;
		
        // In NGUI, values from -2 down are right or middle mouse buttons, so only touches and the
        // left button drag.
        if (UICamera.currentTouchID > -2) {
            // A drag restarts only after the press cleared mIsDragging, which happens only while
            // the player owns more of the item than sit in sale slots. The first drag event then
            // just captures the scale and zeroes xPos.
            if (!mIsDragging) {
                mIsDragging=true;
                pixSize = UIRoot.list[0].pixelSizeAdjustment;
                xPos = 0;
            }
            else {
                this.item.transform.localPosition += (Vector3)delta*pixSize;
                xPos += delta.x;
            }
			
        }
    }

	bool mIsDragging = false;
	
    void OnPress(bool isPressed) {
        if (!Traning.isEnabled(EnableAction.TOWNSHOP_ADD, item.spriteName))
            return;
		
        if (isPressed) {
            xPos = 0;
            if (PlayerItems.itemCount(item.spriteName) > TownShop.instance.inSlotCount(item.spriteName)) {
                mIsDragging = false;
            }
        } else {
            
            // Example: at an adjustment of 1, a release after 250 px of leftward travel gives -250
            // and is sold; a release after 150 px is not.
            if (xPos * UIRoot.list[0].pixelSizeAdjustment < -200) {
                TownShop.instance.addToSell(item.spriteName);
            } else
            {
                Debug.Log("NotDropped!");
            }

            this.item.transform.localPosition = Vector3.zero;
        }
    }
}
