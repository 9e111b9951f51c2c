/*
 * Enabling it deactivates each listed disabler and calls Hide on any HiddenObjectProcessor
 * instance; OnDisable, or enableEl on the last enabled instance, reactivates them.
 */
using UnityEngine;

public class bgFill : MonoBehaviour {
	public GameObject[] disablers;

	void OnEnable()
	{
		instance = this;
		if(HiddenObjectProcessor.instance != null)
			HiddenObjectProcessor.instance.Hide();
		foreach(var d in disablers)
			d.SetActive(false);
	}

	public static bgFill instance;

	public static void enableEl()
	{
		if(instance != null)
			instance.OnDisable();
	}

	void OnDisable () {
		foreach(var d in disablers)
			d.SetActive(true);
	}
}
