/*
 * Drives a handle for a horizontally sliding shop panel. Dragging moves the parent between x 0
 * (open) and its starting x (closed), and releasing snaps it open or shut. The collider is
 * switched off on press and back on when the snap tween finishes.
 */
using UnityEngine;

	public class DragButton : MonoBehaviour {
		public static DragButton instance;

		public UISprite sprite;

		public static float panelWidth;

		private Transform mTrans;

		private Transform mParent;

		private Collider mCol;

		private bool dragEnable;

		private bool isDragging;

		private void Awake() {
			mCol = collider;
			mTrans = transform;
			mParent = mTrans.parent;
			// The parent's starting x is taken as both the closed position and the drag limit.
			panelWidth = mParent.localPosition.x;
			instance = this;
		}

		public void init(string pkind) {
			sprite.spriteName=pkind;
			sprite.MakePixelPerfect();
		}

		public void OnPress(bool isPressed) {
			if(Traning.isEnabled(EnableAction.SHOP_OPEN)){
				if (Profile.MyFarm) {
					dragEnable = true;
					if (!isPressed) {
						Drop();
					} else {
						Control.GUIClick = true;
						isDragging = false;
						mCol.enabled = false;
						if (!GUID.instance.shopObject.visible) {
							Control.instance.closeAllInterfaces();
							GUID.instance.shopObject.visible = true;
						}

					}
				}else if(!isPressed){
					Profile.instance.goHome();
				}
			}
		}

		public void ClosePanel() {
			GUID.instance.ShowButtons();
			// Duration scales with distance at 0.0005 per unit plus 0.1, so closing from x 0 with
			// panelWidth 600 takes 0.4.
			TweenPosition.Begin(mParent.gameObject, (panelWidth - mParent.localPosition.x) * 0.0005f + 0.1f, new Vector3(panelWidth, 0f, 0f)).onFinished = delegate(UITweener tween) {
				GUID.instance.shopObject.visible = false;
				mCol.enabled = true;
			};
		}

		public void OpenPanel() {
			GUID.instance.HideButtons();
			TweenPosition.Begin(mParent.gameObject, mParent.localPosition.x * 0.0005f + 0.1f, new Vector3(0f, 0f, 0f)).onFinished = delegate(UITweener tween) {
				mCol.enabled = true;
			};
		}

		private void OnDrag(Vector2 delta) {
			// NGUI uses -2 and below for the right and middle mouse buttons, so only touches and
			// the left button drag.
			if (UICamera.currentTouchID > -2) {
				isDragging = true;
				if (dragEnable) {
					delta.y = 0f;
					mParent.localPosition += (Vector3)delta * UIRoot.list[0].pixelSizeAdjustment;
					if (mParent.localPosition.x < 0f) {
						mParent.localPosition = new Vector3(0f, 0f, 0f);
						// Hitting either limit stops dragging until the next press.
						dragEnable = false;
					} else if (mParent.localPosition.x > panelWidth) {
						mParent.localPosition = new Vector3(panelWidth, 0f, 0f);
						dragEnable = false;
					}
				}
			}
		}

		private void Drop() {
			// A drag snaps to the nearer end, while a tap with no drag toggles, opening a mostly
			// closed panel and closing a mostly open one.
			if (mParent.localPosition.x > panelWidth / 2f) {
				if (isDragging) {
					ClosePanel();
				} else {
					OpenPanel();
				}
			} else {
				if (isDragging) {
					OpenPanel();
				} else {
					ClosePanel();
				}
			}
		}
	}
