/*
 * Swaps the two shared NGUI fonts by loading the font prefabs named in a FontPrefab from Resources
 * and setting each as a font's replacement.
 */
using UnityEngine;

public class AtlasSwitcher : MonoBehaviour {

	public UIAtlas MainAtlas;
	public UIFont CandaraFont;
	public UIFont ArialFont;
	public static AtlasSwitcher instance;
	private void Awake() {
		instance = this;
	}

	public void SelectAtlas(FontPrefab fp) {
		instance = this;
		UIFont cardinal = Resources.Load(fp.Cardinal, typeof(UIFont)) as UIFont;
		UIFont arial = Resources.Load(fp.Arial, typeof(UIFont)) as UIFont;
		CandaraFont.replacement = cardinal;
		ArialFont.replacement = arial;
	}
}
