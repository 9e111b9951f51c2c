/*
 * Empty marker component listed under the NGUI examples menu.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/Drag & Drop Container")]
public class DragDropContainer : MonoBehaviour
{
}
