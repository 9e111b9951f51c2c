// Stand-in for the NGUI 2.x example DragDropRoot: the transform dragged items are moved under.
using UnityEngine;

public class DragDropRoot : MonoBehaviour
{
	public static Transform root;

	void Awake()
	{
		root = transform;
	}
}
