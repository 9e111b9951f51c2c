// Stand-in for Unity's physics: Ray, RaycastHit, Physics.Raycast, LayerMask, Bounds, the collider components and
// the trigger messages. A ray is tested against the axis-aligned boxes of the colliders; each frame's step sends
// OnTriggerEnter / OnTriggerExit for the boxes that start or stop overlapping.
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
		// Pairs overlapping at the last step, as the frame loop's step found them.
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		// The project's layer collision matrix: the interface (5) and the ground (10) take raycasts only.
		static bool Collides(int layer) { return layer != 5 && layer != 10; }

		// A pair that gets trigger messages: one collider a trigger, one moved by a Rigidbody (not the same one).
		static bool Pair(Collider a, Collider b)
		{
			Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
			return (a.isTrigger || b.isTrigger) && (ra != null || rb != null) && ra != rb;
		}

		/// <summary>Run by the frame loop after FixedUpdate, as Unity's physics step: both objects of a pair whose
		/// boxes start to overlap get OnTriggerEnter(other), and OnTriggerExit(other) when they part. As in Unity,
		/// a pair lost because a collider was disabled, destroyed or deactivated, or lost its Rigidbody, gets no
		/// message.</summary>
		internal static void Step()
		{
			if (touching.Count == 0 && Object.FindObjectsOfType<Rigidbody>().Length == 0)
				return;
			var live = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (c.enabled && Collides(c.gameObject.layer))
					live.Add(c);
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
					if (Pair(live[i], live[j]) && Overlap(live[i].bounds, live[j].bounds))
						now.Add((live[i], live[j]));
			foreach (var p in now)
				if (!touching.Contains(p))
					Send("OnTriggerEnter", p.Item1, p.Item2);
			foreach (var p in touching)
				if (!now.Contains(p) && live.Contains(p.Item1) && live.Contains(p.Item2) && Pair(p.Item1, p.Item2))
					Send("OnTriggerExit", p.Item1, p.Item2);
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Send(string message, Collider a, Collider b)
		{
			a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
			if (b && a)
				b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			for (int i = 0; i < 3; i++)
				if (a.max[i] <= b.min[i] || b.max[i] <= a.min[i])
					return false;
			return true;
		}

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
		public bool isTrigger;

		/// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.gameObject.GetComponent<Rigidbody>() is Rigidbody r && r)
						return r;
				return null;
			}
		}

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
