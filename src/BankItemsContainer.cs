/*
 * Returns the bank's item slots. If none are assigned, the first call creates six from the prefab,
 * and later calls return the same array.
 */
using UnityEngine;

public class BankItemsContainer : MonoBehaviour {
	public BankItem[] BankItems;
	public BankItem itemPrefab;
	
	public BankItem[] getItems(){
		if (BankItems.Length < 1) {
			BankItems = new BankItem[6];
			GameObject o;
			for(int i=0;i<6;i++) {
				o = (GameObject) GameObject.Instantiate(itemPrefab.gameObject);
				o.transform.parent = gameObject.transform;
				// Slots sit in one row 290 apart, at x = 0, 290 … 1450.
				o.transform.localPosition = new Vector3((i*290), 0, -200f);
				o.transform.localScale =  Vector3.one;
				BankItems[i] = o.GetComponent<BankItem>();
			}
		}
		return BankItems;
	}
}
