using UnityEngine;

/// <summary>
/// Zoom of the main camera; Control turns it on and off together with the field input. Pinch
/// zooming needs two touches, which no host input gives here, so it holds no behaviour.
/// </summary>
public class IsoCameraZoom : MonoBehaviour
{
}
