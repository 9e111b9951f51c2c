// Stand-in for NGUI 2.x NGUITools: activation of UI trees and UI sounds.
using UnityEngine;

public static class NGUITools
{
	static AudioSource mSource;

	// Plays the clip on a sound object of the UI (made on first use).
	public static AudioSource PlaySound(AudioClip clip)
	{
		if (clip == null) return null;
		if (mSource == null) mSource = new GameObject("UI Sound").AddComponent<AudioSource>();
		mSource.clip = clip;
		mSource.Play();
		return mSource;
	}

	// Switches the object on or off. Switching on also switches on its children, all the way down,
	// unless one of them is already on.
	public static void SetActive(GameObject go, bool state)
	{
		if (state) Activate(go.transform);
		else go.SetActive(false);
	}

	static void Activate(Transform t)
	{
		t.gameObject.SetActive(true);
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; i++)
			Activate(t.GetChild(i));
	}
}
