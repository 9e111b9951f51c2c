// Stand-in for Unity's physics queries: Ray, RaycastHit, Physics.Raycast, LayerMask, Bounds and the
// collider components. A ray is tested against the axis-aligned boxes of the colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;

		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public bool Contains(Vector3 p)
		{
			Vector3 lo = min, hi = max;
			return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
		}
	}

	public struct LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }, { "catch", 8 }
		};

		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }

		/// <summary>The layer number of a name in the fixed table, or -1.</summary>
		public static int NameToLayer(string name)
		{
			int layer;
			return layers.TryGetValue(name, out layer) ? layer : -1;
		}
	}

	public static class Physics
	{
		/// <summary>Nearest hit, within distance, on an enabled collider of an active object whose
		/// layer is in layerMask. A collider whose box holds the ray's origin is not hit.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = distance;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				float t;
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (Hit(ray, c.bounds, out t) && t <= best)
				{
					best = t;
					hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(t), distance = t };
				}
			}
			return hitInfo.collider != null;
		}

		static bool Hit(Ray ray, Bounds b, out float tmin)
		{
			tmin = float.NegativeInfinity;
			float tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i], l = b.min[i], h = b.max[i];
				if (Math.Abs(d) < 1e-9f)
				{
					if (o < l || o > h) return false;
					continue;
				}
				float t1 = (l - o) / d, t2 = (h - o) / d;
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			return tmin >= 0 && tmin <= tmax;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		/// <summary>The world box: the local box scaled by the transform's lossyScale and moved to
		/// its position (rotation is not applied).</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector3 size = Vector3.Scale(boxSize, s);
				return new Bounds(transform.position + Vector3.Scale(boxCenter, s), new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)));
			}
		}

		internal virtual Vector3 boxCenter { get { return Vector3.zero; } }
		internal virtual Vector3 boxSize { get { return Vector3.one; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Vector3 boxCenter { get { return center; } }
		internal override Vector3 boxSize { get { return size; } }
	}

	public class CharacterController : Collider
	{
		public void Move(Vector3 motion) { transform.position += motion; }
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
	}
}
