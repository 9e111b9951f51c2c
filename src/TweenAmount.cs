using UnityEngine;

/// <summary>
/// Tweens the fill amount of the UIFilledSprite on the same object.
/// </summary>
public class TweenAmount : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		GetComponent<UIFilledSprite>().fillAmount = from * (1f - factor) + to * factor;
	}

	public static TweenAmount Begin(GameObject go, float duration, float amount)
	{
		TweenAmount comp = UITweener.Begin<TweenAmount>(go, duration);
		comp.from = go.GetComponent<UIFilledSprite>().fillAmount;
		comp.to = amount;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
