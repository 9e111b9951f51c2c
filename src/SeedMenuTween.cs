/*
 * Plays the seed menu's opening animation. Widgets start at alpha 0.3 and fade back to their own
 * colors, while Arrow and Container rise from 100 and 70 units below their places. tweenComplete
 * restores the saved alphas and positions and sends OnShow. It runs from whichever tween callback
 * fires first, or from the one-second fallback in Update, and working limits it to once per Show.
 * Hide does nothing.
 */
using UnityEngine;
using Holoville.HOTween;

public class SeedMenuTween : ShowHideTweener
{
	public Transform Arrow;
	public Transform Container;
	
	Vector3 arrowPos;
	Vector3 contPos;
	
	bool working = false;
	float tm = 0;
	
	float[] widgetsAlpha;
	
	void Update()
	{
		if(working && tm > 0)
		{
			tm -= Time.deltaTime;
			if(tm<=0)
			{
				tweenComplete();
			}
		}
	}
	
    public override void Show()
    {
		if(!working)
		{
			working = true;
			arrowPos = Arrow.localPosition;
			contPos = Container.localPosition;
			tm = 1.0f;
			
			UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
			widgetsAlpha = new float[widgets.Length];
			for(int i = 0;i < widgets.Length;i ++)
			{
				Color c = widgets[i].color;
				widgetsAlpha[i] = c.a;
				// c is a copy taken before its alpha drops, so the tween target is the widget's
				// original color.
				HOTween.To(widgets[i], 0.7f, new TweenParms().Prop("color", c));
				
				c.a = 0.3f;
				widgets[i].color = c;
			}
			
			HOTween.From(Arrow, 0.6f, new TweenParms()
			             .Prop("localPosition", Arrow.localPosition + new Vector3(0,-100,0))
			             .Ease(EaseType.EaseOutBack).OnComplete(
				delegate()
				{
                    if(working) tweenComplete();
				}
			));
			
			HOTween.From(Container, 0.5f, new TweenParms()
			             .Prop("localPosition", Container.localPosition + new Vector3(0,-70,0))
			             .Ease(EaseType.EaseOutBack).OnComplete(
				delegate()
				{
                    if (working) tweenComplete();
				}
			));
		}
    }

    void tweenComplete()
	{
		working = false;
        tm = 0;
		
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		for(int i = 0;i < widgets.Length;i ++)
		{
			Color c = widgets[i].color;
			// widgetsAlpha is matched by index, so this relies on finding the same widget list
			// that Show found.
			c.a = widgetsAlpha[i];
			widgets[i].color = c;
		}
		
		Arrow.transform.localPosition = arrowPos;
		Container.localPosition = contPos;
		SendMessage("OnShow", SendMessageOptions.DontRequireReceiver);
	}
	
    public override void Hide()
    {
    }
}
