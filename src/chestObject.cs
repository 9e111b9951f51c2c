/*
 * The chest placed in the scene. init stores its data and plays the wait animation; kill plays the
 * destroy animation and destroys the object 1.5 seconds later.
 */
using UnityEngine;
using System.Collections;

public class chestObject : MonoBehaviour {
	StatePlayer player;
	public PercentView waitView;
	public PercentView destroyView;
	public chestData data;

	public void init(chestData pData) {
		data = pData;
		playAnim (waitView);
	}

	void playAnim(PercentView view) {
		if (player == null)
						player = GetComponentInChildren<StatePlayer>();
		if (player!=null){
			if (data != null)
				view.SymbolName = view.SymbolName.Replace ("1", data.intType.ToString ());
			player.playAnimation (view);
		}
	}

	public void kill() {
		StartCoroutine (dyer());
		playAnim (destroyView);
	}

	IEnumerator dyer() {
		yield return new WaitForSeconds(1.5f);
		Destroy (gameObject);
	}
}
