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
		UIFont font1 = Resources.Load(fp.Cardinal, typeof(UIFont)) as UIFont;
		UIFont font2 = Resources.Load(fp.Arial, typeof(UIFont)) as UIFont;
		// Setting replacement redirects every widget using these fonts to the loaded set, without
		// editing each label.
		CandaraFont.replacement = font1;
		ArialFont.replacement = font2;
	}
}
