/*
 * On click, when training enables TOWNSHOP_PM, raises cont.mult if pm is set, and otherwise lowers
 * it but not below 1.
 */
using UnityEngine;

public class DragMultButs : MonoBehaviour {
	public StoreShopItemsContainer cont;
	public bool pm;
	
	void OnClick () {
		
		if(Traning.isEnabled(EnableAction.TOWNSHOP_PM))
		{
			
			if(pm)
				cont.mult++;
			else
			{
				if(cont.mult > 1)
					cont.mult--;
			}
			
		}
	}
}
