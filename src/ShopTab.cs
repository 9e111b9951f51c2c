/*
 * When the press goes down and training allows switching to this page, marks the press as a GUI
 * click and switches the shop to this tab's page.
 */
using UnityEngine;

public class ShopTab : MonoBehaviour
{
	public string pageName;
	
	void OnPress(bool isPressed)
	{
		if (isPressed && Traning.isEnabled(EnableAction.SHOP_PAGE_SWITCH,pageName)) {
			Control.GUIClick = true;
			Shop.instance.changePage(pageName);
		}
	}
}
