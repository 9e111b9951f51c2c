using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// Show and hide animation for a window. Show scales it up from almost nothing with an overshoot
/// and then sends OnShow; Hide shrinks it and then sends OnHide. The first window to open claims
/// GUID.currentWindow and turns on the background fill. Only the window holding that claim fades
/// the fill on hide and releases it.
/// </summary>
public class StoreTween : ShowHideTweener {
    
    List<Tweener> HideTweeners = new List<Tweener>();
    
    public override void Show()
    {
        // Kills hide tweens still running, so a Show during a Hide is not finished by that hide's
        // OnComplete, which would send OnHide and clear the claim.
        foreach (var item in HideTweeners) {
            if (!item.isComplete)
              item.Kill();  
        }
        // Restores full opacity in case an earlier hide fade left the fill transparent.
        GUID.instance.BgFill.color = Color.white;
        
        // The fill and blackScreen turn on only when no window holds the claim; this window takes
        // the claim either way.
        if (!GUID.currentWindow) {
            var fillSprite = GUID.instance.BgFill;
            fillSprite.gameObject.SetActive(true);
            GUID.instance.blackScreen = true;
        }

        GUID.currentWindow = gameObject;

        transform.localScale = new Vector3(0.01f,0.01f,0.01f);

        HOTween.To(transform, 0.7f, new TweenParms()
            .Prop("localScale",Vector3.one)
            .Ease(EaseType.EaseOutBack)
            .OnComplete((TweenEvent p_callbackData) => {    
                SendMessage("OnShow",SendMessageOptions.DontRequireReceiver);
            }));
    }

    public override void Hide()
    {
        // The list keeps only this hide's tweens, so Show can stop them if it is called before
        // they finish.
        HideTweeners.Clear();
        if (GUID.currentWindow == gameObject) {
            
     		HideTweeners.Add(HOTween.To(GUID.instance.BgFill, 0.65f, 
                new TweenParms()
        			.Prop("color", new Color(1,1,1,0))
        			.Ease(EaseType.EaseInOutCirc)   
		    ));
        }
		HideTweeners.Add(HOTween.To(transform, 0.65f, 
			new TweenParms()
				.Prop("localScale",new Vector3(0.01f,0.01f,0.01f))
				.Ease(EaseType.EaseInBack)    
				.OnComplete(() => {
                    transform.localScale = Vector3.one;
                    
                    // The claim is checked again on completion, so the fill is cleared only if
                    // this window still holds it.
                    if (GUID.currentWindow == gameObject) {
                        GUID.instance.BgFill.gameObject.SetActive(false);
                        GUID.instance.blackScreen = false;
                        GUID.currentWindow = null;
                        GUID.instance.BgFill.color = Color.white;
                    }
                    SendMessage("OnHide",SendMessageOptions.DontRequireReceiver);
                })
				));
	}	
}
