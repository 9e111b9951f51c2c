/*
 * Forwards clicks to RateWindow.instance, which is set only once visibility has been assigned.
 */
using UnityEngine;

public class RateWindowOK : MonoBehaviour {
	
	private void OnClick(){
		RateWindow.instance.Ok();
	}
}
