/*
 * Opens the timer bar by growing it from scale 0.01 to 1 while fading each widget from alpha 0.3
 * to opaque white over half a second. Each widget's finished fade sends its own OnShow. Hide does
 * nothing.
 */
using UnityEngine;
using Holoville.HOTween;

public class TimeBarTween : ShowHideTweener
{
    public override void Show()
    {
        Color white = new Color(1f, 1f, 1f, 0.3f);
		
		foreach (UIWidget item in GetComponentsInChildren<UIWidget>())
		{
			item.color = white;
			HOTween.To (item, 0.5f, new TweenParms()
			            .Prop ("color", Color.white)
			            .OnComplete(delegate(TweenEvent p_callbackData)
						{
							SendMessage("OnShow", SendMessageOptions.DontRequireReceiver);
						}));
		}
		
		transform.localScale = new Vector3(0.01f,0.01f,0.01f);
		HOTween.To (transform, 0.5f, new TweenParms()
            .Prop("localScale", Vector3.one)
            .Ease(EaseType.EaseOutBack));
    }

    public override void Hide()
    {
    }
}
