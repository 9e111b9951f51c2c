/*
 * Handles a click: a set clickMethod takes precedence and receives clickAction to use; otherwise
 * clickAction runs directly, and with neither set nothing happens.
 */
using System;
using UnityEngine;

public class ButtonClick : MonoBehaviour
{
	public delegate void ClickMethod(Action method = null);

	public ClickMethod clickMethod;

	public Action clickAction;

	public UILabel label;

	private void OnClick()
	{
		if (clickMethod != null)
		{
			clickMethod(clickAction);
		}
		else if (clickAction != null)
		{
			clickAction();
		}
	}
}
