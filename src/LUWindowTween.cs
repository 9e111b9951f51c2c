/*
 * Animates a window in and out by rotating and shrinking two containers. A shared background fill
 * is switched on only when no other window is current. Show snaps both containers to a tilted 1%
 * scale pose and tweens them back to rest, with the frame starting 0.15 s later. Hide tweens them
 * away and fades the background if this window owns it. On completion it restores the containers'
 * pose, releases the background and sends OnHide to the same GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class LUWindowTween : ShowHideTweener {

    public Transform RotateContainer;
    public Transform FrameContainer;
    /// <summary>
    /// Hide tweens are kept so that a Show arriving mid-hide can kill them before their completion
    /// sends OnHide.
    /// </summary>
    List<Tweener> HideTweeners = new List<Tweener>();

    override public void Show()
    {
        // A killed tween never reaches OnComplete, so the pending OnHide and the background
        // release are skipped.
        foreach (Tweener tw in HideTweeners)
            if (!tw.isComplete)
            tw.Kill();
        GUID.instance.BgFill.color = Color.white;

        if (!GUID.currentWindow)
        {
            GUID.instance.BgFill.gameObject.SetActive(true);
            GUID.instance.blackScreen = true;
        }

        GUID.currentWindow = gameObject;
        // Rotate adds to the current rotation, but the tween below returns the container to
        // identity in either case.
        RotateContainer.Rotate(new Vector3(50, 250, 180), Space.Self);
        RotateContainer.localScale = new Vector3(0.01f, 0.01f, 0.01f);

        FrameContainer.Rotate(new Vector3(50, 250, 180), Space.Self);
        FrameContainer.localScale = new Vector3(0.01f, 0.01f, 0.01f);

        HOTween.To(RotateContainer, 0.7f, new TweenParms().Prop("localRotation", Quaternion.identity).Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
        HOTween.To(FrameContainer, 0.6f, new TweenParms().Prop("localRotation", Quaternion.identity).Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack).Delay(0.15f));
    }

    public override void Hide()
    {
        HideTweeners.Clear();
        if (GUID.currentWindow == gameObject)
        {
            HideTweeners.Add(HOTween.To(GUID.instance.BgFill, 1.0f, new TweenParms().Prop("color", new Color(1, 1, 1, 0f)).Ease(EaseType.EaseInOutCirc)));
        }
        HideTweeners.Add(HOTween.To(RotateContainer, 1.0f, new TweenParms().Prop("localScale", new Vector3(0.01f, 0.01f, 0.01f)).Prop("localRotation", Quaternion.Euler(new Vector3(0, 0, 180))).Ease(EaseType.EaseInBack)));
        HideTweeners.Add(HOTween.To(FrameContainer, 1.0f, new TweenParms()
                .Prop("localScale", new Vector3(0.01f, 0.01f, 0.01f))
                .Prop("localRotation", Quaternion.Euler(new Vector3(0, 0, 180)))
                .Ease(EaseType.EaseInBack)
                .OnComplete(
                    delegate()
                    {
                    // The rest pose is restored here so the hidden containers keep normal scale
                    // and rotation until the next Show snaps them again.
                    RotateContainer.localScale = Vector3.one;
                    RotateContainer.localRotation = Quaternion.identity;
                    FrameContainer.localScale = Vector3.one;
                    FrameContainer.localRotation = Quaternion.identity;

                    if (GUID.currentWindow == gameObject)
                    {
                        GUID.instance.BgFill.color = Color.white;
                        GUID.instance.BgFill.gameObject.SetActive(false);
                        GUID.instance.blackScreen = false;
                        GUID.currentWindow = null;
                    }
                    SendMessage("OnHide");
                    }
                )
            )
        );
    }
}
