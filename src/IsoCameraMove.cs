using UnityEngine;

/// <summary>
/// Moves the main camera over the farm: pans by screen pixels and centres on objects.
/// </summary>
public static class IsoCameraMove
{
	public static event CameraAtPos cameraAtPosition;

	// Entities this many pixels beyond the screen edge still count as in view.
	const float margin = 200f;

	static Vector3 screenCenter
	{
		get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0f); }
	}

	/// <summary>
	/// The ground point (y = 0) under a screen point.
	/// </summary>
	static Vector3 ground(Vector3 screenPos)
	{
		Ray r = Camera.main.ScreenPointToRay(screenPos);
		return r.origin - r.direction * (r.origin.y / r.direction.y);
	}

	/// <summary>
	/// Moves the view by dx, dy screen pixels: the ground that was dx, dy from the centre comes to
	/// the centre.
	/// </summary>
	public static void moveBy(float dx, float dy)
	{
		Camera.main.transform.position += ground(screenCenter + new Vector3(dx, dy, 0f)) - ground(screenCenter);
		setEntetiesVisible();
	}

	public static void SetTarget(GameObject go, bool needShowMenu = false, bool pMoving = false)
	{
		Vector3 d = go.transform.position - ground(screenCenter);
		d.y = 0f;
		Camera.main.transform.position += d;
		setEntetiesVisible();
		if (cameraAtPosition != null)
			cameraAtPosition(go, needShowMenu, pMoving);
	}

	/// <summary>
	/// Shows the pictures of the entities in view, which CorrectAngle hides off screen and before
	/// the profile is loaded.
	/// </summary>
	public static void setEntetiesVisible()
	{
		if (Entities.allEnteties == null)
			return;
		foreach (EntityBase e in Entities.allEnteties)
		{
			// The cached array still holds entities destroyed since it was made.
			if (e == null || e.texturedObject == null)
				continue;
			Vector3 p = Camera.main.WorldToScreenPoint(e.transform.position);
			if (p.x > -margin && p.x < Screen.width + margin && p.y > -margin && p.y < Screen.height + margin)
				e.texturedObject.SetActive(true);
		}
	}
}
