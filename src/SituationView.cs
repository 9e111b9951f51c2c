using System;

/// <summary>
/// The views a state shows in one situation; PlayTime and AutoUseChance drive the automatic change
/// between situations.
/// </summary>
[Serializable]
public class SituationView
{
	public string name = "";
	public AnimationSituation situation;
	public AnimationType animation;
	public PercentView[] views;
	public int AutoUseChance;
	public float PlayTime;
}
