using UnityEngine;

public class animate : MonoBehaviour {

	// Use this for initializations
	void Start () 
	{
        // Plays once at start. The Animation component must hold a clip with exactly this name.
        animation.Play("ArmatureAction_002");
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
