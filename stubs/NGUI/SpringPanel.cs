// Stand-in for NGUI 2.x SpringPanel: springs a dragged panel back into place (only switched off here).
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
}
