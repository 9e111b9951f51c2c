// Stand-in for NGUI 2.x UIAnchor: pins a UI object to a screen side (nothing is drawn, so it only exists).
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
}
