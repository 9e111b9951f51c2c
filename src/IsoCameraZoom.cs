using UnityEngine;

/// <summary>
/// Pinch zoom of the main camera: two fingers moving apart zoom in, together zoom out, within
/// minSize and maxSize. Control turns it on and off together with the field input.
/// </summary>
public class IsoCameraZoom : MonoBehaviour
{
	public float minSize = 5f;
	public float maxSize = 15f;

	void Update()
	{
		if (Input.touchCount != 2)
			return;
		Touch a = Input.GetTouch(0);
		Touch b = Input.GetTouch(1);
		float before = Vector2.Distance(a.position - a.deltaPosition, b.position - b.deltaPosition);
		float now = Vector2.Distance(a.position, b.position);
		if (before < 1f || now < 1f)
			return;
		camera.orthographicSize = Mathf.Clamp(camera.orthographicSize * before / now, minSize, maxSize);
		IsoCameraMove.setEntetiesVisible();
	}
}
