using System;

/// <summary>
/// One animation view: the frame label to play ("" hides the entity) and from which percent of the
/// state's timer it is shown.
/// </summary>
[Serializable]
public class PercentView
{
	public string name = "";
	public string SymbolName = "";
	public bool playSound;
	public int percent;
	public mirrorType mirrorLR;
	public loopType loop;
	public float delayMin;
	public float delayDelta;
}
