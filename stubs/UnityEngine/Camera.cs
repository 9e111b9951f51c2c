// Stand-in for Unity's Camera: a fixed top-down projection. Screen x,y map to world x,z around the
// camera's position (the screen centre), at Screen.height / (2 * orthographicSize) pixels per unit.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		/// <summary>Height from which the rays of ScreenPointToRay start, pointing straight down.</summary>
		const float RayHeight = 50f;

		public float orthographicSize = 5f;

		/// <summary>The first enabled camera tagged "MainCamera", else the first camera.</summary>
		public static Camera main
		{
			get
			{
				Camera[] all = FindObjectsOfType<Camera>();
				foreach (Camera c in all)
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				return all.Length > 0 ? all[0] : null;
			}
		}

		float pixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }

		/// <summary>z is the depth below the height the rays start from.</summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) * pixelsPerUnit + Screen.width / 2f, (p.z - c.z) * pixelsPerUnit + Screen.height / 2f, RayHeight - p.y);
		}

		/// <summary>Whether a world box of that centre and size overlaps the screen.</summary>
		internal bool Sees(Vector3 center, Vector3 size)
		{
			Vector3 lo = WorldToScreenPoint(center - size / 2f), hi = WorldToScreenPoint(center + size / 2f);
			return hi.x >= 0 && lo.x <= Screen.width && hi.y >= 0 && lo.y <= Screen.height;
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 c = transform.position;
			return new Ray(new Vector3(c.x + (s.x - Screen.width / 2f) / pixelsPerUnit, RayHeight, c.z + (s.y - Screen.height / 2f) / pixelsPerUnit), new Vector3(0, -1, 0));
		}
	}
}
