/*
 * An icon reached through a static method that hides itself on Awake. On each DoTween call it
 * reappears at full size, shrinks to almost nothing over half a second with an EaseInBack curve,
 * and hides again when done. Any running tween is killed first, so rapid calls restart the
 * animation instead of stacking.
 */
using UnityEngine;
using Holoville.HOTween;

public class StoreIcon : MonoBehaviour {

	static StoreIcon instance;
	// Use this for initialization
	void Awake () {
		instance = this;
		gameObject.SetActive(false);
	}

	static Tweener tweener;
	
	static Holoville.HOTween.Core.TweenDelegate.TweenCallback dr;
	public static void DoTween() {

		instance.gameObject.SetActive(true);
		if (tweener != null)
			HOTween.Kill(tweener);
		instance.transform.localScale = Vector3.one;

		tweener = HOTween.To(instance.transform,
			0.5f, 
			new TweenParms()
				.Prop("localScale",new Vector3(0.01f,0.01f,0.01f))
				.Ease(EaseType.EaseInBack)    
				.OnComplete(() => { instance.gameObject.SetActive(false);})
				);
		
	}
}
