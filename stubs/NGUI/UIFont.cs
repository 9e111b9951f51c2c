// Stand-in for NGUI 2.x UIFont: a font object; its replacement redirects the labels that use it.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	public UIFont replacement { get; set; }
}
