// Stand-in for NGUI 2.x UIAtlas: the sprite sheet object (sprites are names only here).
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
