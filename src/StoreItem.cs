/*
 * One row of the store window. Its coroutine waits until the end of the frame, then writes the
 * count into every child label named countLabel and sets every child sprite, inactive ones
 * included, to the item's name.
 */
using UnityEngine;
using System.Collections;

public class StoreItem : MonoBehaviour
{
	
	
	string myName;
	
	public IEnumerator type(string pName, int pCount)
	{
		yield return new WaitForEndOfFrame();
		myName = pName;
		foreach (var lab in gameObject.GetComponentsInChildren<UILabel>(true)) {
			if (lab.name == "countLabel")
				lab.text = pCount.ToString();
		}
		foreach (var spr in gameObject.GetComponentsInChildren<UISprite>(true)) {
			spr.spriteName = myName;
            spr.MakePixelPerfect();
            }
	}
}
