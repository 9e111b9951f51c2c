/*
 * Fades every child widget in or out over 0.4 seconds; hiding then notifies OnHide when it is
 * done.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class HintTween : ShowHideTweener {
  public override void Show() {
    UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
    foreach(UIWidget wgt in widgets) {
      // Alpha is zeroed first so that the fade-in starts from transparent even if the widget was
      // already visible.
      wgt.color = new Color(wgt.color.r, wgt.color.g, wgt.color.b, 0);
      HOTween.To(wgt, 0.4f, 
           new TweenParms().Prop("color", new Color(wgt.color.r, wgt.color.g, wgt.color.b, 1.0f))
                           .Ease(EaseType.EaseInExpo));
    }
  }

  public override void Hide() {
	  UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
    foreach(UIWidget wgt in widgets) {
      HOTween.To(wgt, 0.4f, 
           new TweenParms().Prop("color", new Color(wgt.color.r, wgt.color.g, wgt.color.b, 0)));
    }

    // Tweens localPosition to its current value, so it serves only as a 0.4 second timer for the
    // OnHide message.
    HOTween.To(transform, 0.4f, 
               new TweenParms().Prop("localPosition", transform.localPosition)
                               .OnComplete(() => { SendMessage("OnHide", SendMessageOptions.DontRequireReceiver); }));
  }
}
