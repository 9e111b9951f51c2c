// Stand-in for NGUI 2.x UIButtonMessage: a click on the button sends functionName to target (the button
// itself when unset), with the button as the argument, as a scene wires a button to a method.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
