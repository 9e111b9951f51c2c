/*
 * When the press goes down, switches the store window to this tab's item category.
 */
using UnityEngine;

public class StoreTab : MonoBehaviour {
	public ItemCategory pageName;

	void OnPress(bool isPressed)
	{
		if (isPressed)
			Store.instance.changePage(pageName);
	}
}
