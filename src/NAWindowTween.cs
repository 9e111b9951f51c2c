/*
 * Animates a window in and out with HOTween. Show claims the shared background overlay only when
 * no other window holds it, then scales the window up from 1% with an overshoot ease. Hide shrinks
 * it back and also fades the overlay if this window owns it. On completion it restores the scale,
 * releases the overlay and sends OnHide to the object's components.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

public class NAWindowTween : ShowHideTweener {

    /// <summary>
    /// Tweens started by the latest Hide; cleared at the start of each Hide.
    /// </summary>
    List<Tweener> HideTweeners = new List<Tweener>();

    public override void Show()
    {
        // The first window shown takes the overlay. Windows opened on top of it leave the overlay
        // alone.
        if (!GUID.currentWindow)
        {
            GUID.instance.BgFill.gameObject.SetActive(true);
            GUID.instance.blackScreen=true;
            GUID.currentWindow = gameObject;
        }

        // Starts at 1% scale so the 0.7 s tween grows it to full size.
        this.transform.localScale = new Vector3(0.01f,0.01f,0.01f);

        HOTween.To(
            transform,
            0.7f,
            new TweenParms()
            .Prop("localScale", Vector3.one).
            Ease(EaseType.EaseOutBack)
            );
    }
    public override void Hide()
    {
        HideTweeners.Clear();
        
        // Only the overlay's owner fades it, so a window on top does not clear another's
        // background.
        if(GUID.currentWindow == gameObject)
        {
            HideTweeners.Add(
                HOTween.To(
                    GUID.instance.BgFill,
                    0.65f,
                    new TweenParms()
                    .Prop("color",new Color(1,1,1,0))
                    .Ease(EaseType.EaseInOutCirc)
                )
            );
        }
        
        HideTweeners.Add(
            HOTween.To(
                transform,
                0.65f,
                new TweenParms()
                    .Prop("localScale",new Vector3(0.01f,0.01f,0.01f))
                    .Ease(EaseType.EaseInBack)
                    .OnComplete(() => {
                        // Restores full scale. If this window owns the overlay, it also resets the
                        // overlay to opaque white before deactivating it, so the next window to
                        // claim it starts fully visible.
                        transform.localScale = Vector3.one;
                        if(GUID.currentWindow == gameObject)
                        {
                            GUID.instance.BgFill.color = Color.white;
                            GUID.instance.BgFill.gameObject.SetActive(false);
                            GUID.instance.blackScreen=false;
                            GUID.currentWindow = null;
                        }
                        // SendMessage reaches OnHide on every component of this object, such as
                        // the window's own handler that deactivates it and re-enables control.
                        SendMessage("OnHide");
                    })
            )
        );
    }
}
