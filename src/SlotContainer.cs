using UnityEngine;

/// <summary>
/// The town shop's sale slots.
/// </summary>
public class SlotContainer : MonoBehaviour
{
	public SlotItem[] SlotItems;
}
