// Stand-in for the engine (UnityEngine): plain physics. Axis-aligned boxes from the transform
// (rotation ignored), Physics.Raycast (nearest hit, triggers included), trigger enter/exit once per
// frame, and CharacterController.Move stopped by solid colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		/// <summary>The world box it covers.</summary>
		public Bounds bounds { get { return Box(); } }
		internal virtual Bounds Box() { return new Bounds(transform.position, Abs(transform.lossyScale)); }
		internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Bounds Box() { return new Bounds(transform.TransformPoint(center), Abs(Vector3.Scale(transform.lossyScale, size))); }
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public Vector3 velocity;
	}

	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4, CollidedSides = 1, CollidedAbove = 2, CollidedBelow = 4 }

	public class ControllerColliderHit
	{
		public CharacterController controller { get; internal set; }
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
		public float moveLength { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public class CharacterController : Collider
	{
		/// <summary>
		/// slopeLimit and stepOffset are never read in this stub. Unity uses them to let the
		/// controller climb slopes and steps.
		/// </summary>
		public float height = 2f, radius = 0.5f, slopeLimit = 45f, stepOffset = 0.3f;
		public Vector3 center;
		public CollisionFlags collisionFlags { get; private set; }
		public bool isGrounded { get { return (collisionFlags & CollisionFlags.Below) != 0; } }

		internal override Bounds Box()
		{
			Vector3 s = Abs(transform.lossyScale);
			// The controller is an axis-aligned box here, 2 * radius wide and deep, rather than
			// the capsule Unity uses.
			return new Bounds(transform.TransformPoint(center), new Vector3(2 * radius * s.x, Math.Max(height, 2 * radius) * s.y, 2 * radius * s.z));
		}

		const float Eps = 1e-4f;

		/// <summary>Moves axis by axis (y first); a solid collider in the way stops the box against it.</summary>
		public CollisionFlags Move(Vector3 motion)
		{
			if (!enabled || destroyed || !gameObject.activeInHierarchy) return CollisionFlags.None;
			List<Collider> solids = Physics.Active().Where(c => !c.isTrigger && c.gameObject != gameObject).ToList();
			CollisionFlags flags = CollisionFlags.None;
			var hits = new List<ControllerColliderHit>();
			foreach (int axis in new[] { 1, 0, 2 })
			{
				float d = motion[axis];
				if (d == 0) continue;
				Bounds me = Box();
				Collider hit = null;
				foreach (Collider s in solids)
				{
					Bounds o = s.bounds;
					if (!Overlap(me, o, (axis + 1) % 3) || !Overlap(me, o, (axis + 2) % 3)) continue;
					if (d < 0 && me.min[axis] >= o.max[axis] - Eps && me.min[axis] + d < o.max[axis]) { d = o.max[axis] - me.min[axis]; hit = s; }
					else if (d > 0 && me.max[axis] <= o.min[axis] + Eps && me.max[axis] + d > o.min[axis]) { d = o.min[axis] - me.max[axis]; hit = s; }
				}
				Vector3 step = Vector3.zero;
				step[axis] = d;
				transform.position += step;
				if (hit == null) continue;
				flags |= axis != 1 ? CollisionFlags.Sides : motion.y < 0 ? CollisionFlags.Below : CollisionFlags.Above;
				Vector3 n = Vector3.zero;
				n[axis] = motion[axis] < 0 ? 1 : -1;
				hits.Add(new ControllerColliderHit { controller = this, collider = hit, normal = n, point = transform.position - n * 0.5f,
					moveDirection = motion.normalized, moveLength = motion.magnitude });
			}
			collisionFlags = flags;
			foreach (ControllerColliderHit h in hits)
				foreach (Component c in gameObject.components.ToArray())
					if (c is MonoBehaviour && !c.destroyed) Engine.Call(c, "OnControllerColliderHit", h, true);
			return flags;
		}

		static bool Overlap(Bounds a, Bounds b, int k) { return a.min[k] < b.max[k] - Eps && b.min[k] < a.max[k] - Eps; }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2, DefaultRaycastLayers = ~IgnoreRaycastLayer;

		/// <summary>Enabled colliders on active scene objects, in creation order.</summary>
		internal static List<Collider> Active()
		{
			var list = new List<Collider>();
			foreach (GameObject go in Engine.objects)
				if (go.Live && go.activeInHierarchy)
					foreach (Component c in go.components) if (c is Collider && !c.destroyed && ((Collider)c).enabled) list.Add((Collider)c);
			return list;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, distance, DefaultRaycastLayers); }
		/// <summary>The nearest collider the ray enters (one it starts inside is not hit).</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = distance;
			bool any = false;
			foreach (Collider c in Active())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float t;
				int axis;
				if (!Enter(ray, c.bounds, out t, out axis) || t > best) continue;
				Vector3 n = Vector3.zero;
				n[axis] = ray.direction[axis] > 0 ? -1 : 1;
				best = t;
				any = true;
				hitInfo = new RaycastHit { collider = c, distance = t, point = ray.GetPoint(t), normal = n };
			}
			return any;
		}

		static bool Enter(Ray r, Bounds b, out float t, out int axis)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			Vector3 lo = b.min, hi = b.max;
			t = 0; axis = 0;
			for (int k = 0; k < 3; k++)
			{
				float o = r.origin[k], d = r.direction[k];
				if (Math.Abs(d) < 1e-9f) { if (o < lo[k] || o > hi[k]) return false; continue; }
				float t1 = (lo[k] - o) / d, t2 = (hi[k] - o) / d;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tmin) { tmin = t1; axis = k; }
				tmax = Math.Min(tmax, t2);
			}
			t = tmin;
			return tmin <= tmax && tmin >= 0;
		}

		static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

		/// <summary>Once per frame: enter/exit for overlapping pairs where at least one is a trigger.
		/// A pair whose collider was disabled, deactivated or destroyed is dropped without an exit.</summary>
		internal static void Triggers()
		{
			List<Collider> all = Active();
			var now = new HashSet<Tuple<Collider, Collider>>();
			var boxes = all.Select(c => c.bounds).ToArray();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
					if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && boxes[i].Intersects(boxes[j]))
						now.Add(Tuple.Create(all[i], all[j]));
			var live = new HashSet<Collider>(all);
			foreach (var p in touching)
				if (!now.Contains(p) && live.Contains(p.Item1) && live.Contains(p.Item2)) Send(p, "OnTriggerExit");
			// Only enter and exit are sent. Unity also sends OnTriggerStay every physics step
			// while a pair overlaps.
			foreach (var p in now) if (!touching.Contains(p)) Send(p, "OnTriggerEnter");
			touching = now;
		}

		static void Send(Tuple<Collider, Collider> p, string message)
		{
			foreach (Component c in p.Item1.gameObject.components.ToArray()) if (c is MonoBehaviour && !c.destroyed) Engine.Call(c, message, p.Item2, true);
			foreach (Component c in p.Item2.gameObject.components.ToArray()) if (c is MonoBehaviour && !c.destroyed) Engine.Call(c, message, p.Item1, true);
		}

		internal static void Clear() { touching.Clear(); }
	}
}
