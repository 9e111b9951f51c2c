/*
 * Drives the look of a store tab button. The active tab has its background at depth 21, sits 20
 * units left and plays a bounce-in scale tween; inactive tabs use depth 16 in their normal place.
 * Pressing an inactive tab sends DisableButton to every sibling, and releasing it marks the tab
 * active. setStatus makes the same switch from code, and Init runs lazily from whichever entry
 * point is reached first.
 */
using UnityEngine;

public class StoreButtonTween : MonoBehaviour {

    public Transform tweenTarget;
    public UISlicedSprite backgroundSprite;

    /// <summary>
    /// Scale captured in Init and restored in OnDisable, so a tween cut short does not leave the
    /// button shrunk.
    /// </summary>
    Vector3 mScale;

    bool mInitDone = false;
    bool mStarted = false;
    bool mHighlighted = false;
    /// <summary>
    /// Whether this tab is the selected one; it gates both the activation and the reset so neither
    /// shifts the button twice.
    /// </summary>
    bool mActiveTab = false;

    void Start ()
    {
        mStarted = true;
    }

    void OnEnable ()
    {
        if (mStarted && mHighlighted)
            OnHover(UICamera.IsHighlighted(gameObject));
    }

    void OnDisable ()
    {
        // Stops any running scale tween and puts the starting scale back.
        if (tweenTarget != null)
        {
            TweenScale ts = tweenTarget.GetComponent<TweenScale>();

            if (ts != null)
            {
                ts.scale = mScale;
                ts.enabled = false;
            }
        }
    }

    void Init ()
    {
        mInitDone = true;

        if (tweenTarget == null)
            tweenTarget = this.transform;
            
        if(backgroundSprite == null)
            backgroundSprite = transform.FindChild("Background").GetComponent<UISlicedSprite>();

        mScale = tweenTarget.localScale; 
    }

    public void OnPress (bool isPressed)
    {

        if (enabled)
        {
            if (!mInitDone)
            {
                Init();
            }
            
            if (!mActiveTab) {
                if (isPressed) {
                    // Press-down already raises and shifts the tab, and the bounce tween starts on
                    // release.
                    backgroundSprite.depth = 21;
                    tweenTarget.localPosition = new Vector3(tweenTarget.localPosition.x - 20, tweenTarget.localPosition.y, tweenTarget.localPosition.z);
                    
                    // Sent to every child of the parent, including this one. Other active tabs
                    // reset themselves; this tab ignores it because mActiveTab is still false.
                    transform.parent.BroadcastMessage("DisableButton");
                            
                } else {
                    mActiveTab = true;
                    // The tween grows from the x scale reduced by 0.7 and zero height: with scale
                    // 1, it starts at (0.3, 0, 1).
                    TweenScale ts = TweenScale.Begin(this.gameObject, 0.7f, Vector3.one);
                    ts.from = new Vector3(this.transform.localScale.x - 0.7f, 0, this.transform.localScale.z);                    
                    ts.method = UITweener.Method.BounceIn;
                }
            } 
        }
    }
    
    public void setStatus(bool status) {
        if (!mInitDone)
            Init();
        // Repeated calls with the same status do nothing, because each branch checks mActiveTab
        // first.
        if (status && (!mActiveTab)) {

            backgroundSprite.depth = 21;
            tweenTarget.localPosition = new Vector3(tweenTarget.localPosition.x - 20, tweenTarget.localPosition.y, tweenTarget.localPosition.z);
            
            mActiveTab = true;
            TweenScale ts = TweenScale.Begin(this.gameObject, 0.7f, Vector3.one);
            ts.from = new Vector3(this.transform.localScale.x - 0.7f, 0, this.transform.localScale.z);                    
            ts.method = UITweener.Method.BounceIn;

        } else if ((!status) && (mActiveTab))         {

            mActiveTab = false;
            backgroundSprite.depth = 16;
            // This branch shifts this transform back, while activation moved tweenTarget; the two
            // are the same object only when tweenTarget is left at its default.
            this.transform.localPosition = new Vector3(this.transform.localPosition.x + 20, this.transform.localPosition.y, this.transform.localPosition.z);
        }
    }
    
    /// <summary>
    /// Raises the hover event.
    /// </summary>
    /// <param name='isOver'>
    /// Is over.
    /// </param>
    void OnHover (bool isOver)
    {
        if (enabled)
        {
        }
    }
    
    /// <summary>
    /// Resets the tab only if it is currently active, so broadcasts to tabs that are already
    /// inactive leave them in place.
    /// </summary>
    void DisableButton() {
        if (!mInitDone) {
            Init();
        }
        
        if (mActiveTab) {
            mActiveTab = false;
            backgroundSprite.depth = 16;
            this.transform.localPosition = new Vector3(this.transform.localPosition.x + 20, this.transform.localPosition.y, this.transform.localPosition.z);
        }

    }
}
