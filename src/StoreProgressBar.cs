/*
 * Places an arrow along a bar to show how full storage is: total item count divided by capacity,
 * clamped to 0..1, then mapped linearly between min and max on x. Example: 30 of 120 with min -100
 * and max 100 puts the arrow at -50.
 */
using UnityEngine;

public class StoreProgressBar : MonoBehaviour {

	public GameObject Arrow;
	public float min;
	public float max;

	float mProgress;
	float progressWidth;

	void Awake(){
		progressWidth = max - min;
		calcProgress();
	}
	
    public void calcProgress(){
		progress = (float)PlayerItems.TotalCount / (float)EntityStorage.instance.capacity;
	}
	
	public float progress {
		get { return mProgress;}
		set {
			// Besides clamping, setting the value also forces the arrow's local z to 0.
			mProgress = (value>1 ? 1 : value <0 ? 0 : value );
			Arrow.transform.localPosition = new Vector3((mProgress*progressWidth)+min, Arrow.transform.localPosition.y,0);
		}
	}
}
