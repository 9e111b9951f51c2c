/*
 * Scale-pop animation for the quest window using HOTween. Show claims GUID.currentWindow, turns on
 * the white background fill if no window held it, and grows the window from 0.01 to full in 0.7 s
 * before sending OnShow. Hide fades the fill only if this window is current and shrinks it in 0.65
 * s; when done it restores scale, resets the fill, releases currentWindow and sends OnHide.
 */
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class QuestWindowTween : ShowHideTweener
{    
    List<Tweener> HideTweeners = new List<Tweener>();
    
    public override void Show()
    {        
        // Stops a running hide so its completion can't deactivate the window or release
        // currentWindow after this show.
        foreach (var hideTw in HideTweeners)
        {
            if(!hideTw.isComplete) hideTw.Kill();
        }
        // Undoes any partial fade left by a stopped hide.
        GUID.instance.BgFill.color = Color.white;

        #region fill
        if (!GUID.currentWindow)
        {
            GUID.instance.BgFill.gameObject.SetActive(true);
            GUID.instance.blackScreen = true;
        }
        #endregion

		GUID.currentWindow = gameObject;
        transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        HOTween.To(transform, 0.7f, new TweenParms().
                    Prop("localScale", Vector3.one).
                    Ease(EaseType.EaseOutBack).OnComplete(() =>
        {
            SendMessage("OnShow", SendMessageOptions.DontRequireReceiver);
        }));
    }

    public override void Hide()
    {      
        // Only forgets earlier tweens, it doesn't stop them.
        HideTweeners.Clear();
        #region fill      
        if (GUID.currentWindow == gameObject)
        {
            HideTweeners.Add(HOTween.To(GUID.instance.BgFill, 0.65f, new TweenParms().
                        Prop("color", new Color(1f, 1f, 1f, 0f)).
                        Ease(EaseType.EaseInOutCirc)));
                        
        }
        #endregion

        HideTweeners.Add(HOTween.To(transform, 0.65f, new TweenParms().
                        Prop("localScale", new Vector3(0.01f, 0.01f, 0.01f)).
                        Ease(EaseType.EaseInBack).
                        OnComplete(() =>
                        {
                            // Leaves full scale on the hidden window; the next Show resets it to
                            // 0.01 anyway.
                            transform.localScale = Vector3.one;
                            if (GUID.currentWindow == gameObject)
                            {
                                GUID.instance.BgFill.color = Color.white;
                                GUID.instance.BgFill.gameObject.SetActive(false);
                                GUID.instance.blackScreen = false;
                                GUID.currentWindow = null;
                            }
                            SendMessage("OnHide", SendMessageOptions.DontRequireReceiver);
                        })));
    }
}
