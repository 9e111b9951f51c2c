/*
 * Scales the transform up to full size with an overshooting ease on Show, and on Hide plays a
 * shrink pulse before sending OnHide to scripts on this GameObject.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class HOGameTween : ShowHideTweener
{
	public override void Show()
	{
		HOTween.To(transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
	}

	public override void Hide()
	{
		// Two YoyoInverse loops of 0.2 s end back at the starting scale after 0.4 s.
		HOTween.To(gameObject.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0.005f, 0.005f, 0.005f)).Ease(EaseType.EaseOutBack).Loops(2, LoopType.YoyoInverse)
			.OnComplete(delegate
			{
				SendMessage("OnHide", SendMessageOptions.DontRequireReceiver);
			}));
	}
}
