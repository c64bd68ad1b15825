// Stand-in for Unity's engine: box colliders, triggers, raycasts and a Rigidbody holder.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform => collider?.transform;
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		/// <summary>
		/// A plain Collider has zero-size bounds at its transform, and only BoxCollider gives a
		/// real box; in Unity, every collider type's bounds come from its shape.
		/// </summary>
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
		internal bool Active => enabled && !destroyed && go.activeInHierarchy;
		/// <summary>
		/// This tests the world axis-aligned bounds, so a rotated box is hit anywhere in its
		/// enclosing box, and a ray that starts inside hits at distance 0; Unity tests the oriented
		/// shape and skips colliders that contain the origin.
		/// </summary>
		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = default;
			Bounds b = bounds;
			float tmin = 0, tmax = maxDistance;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i], lo = b.min[i], hi = b.max[i];
				if (Mathf.Abs(d) < 1e-8f) { if (o < lo || o > hi) return false; continue; }
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				if (t1 > t2) (t1, t2) = (t2, t1);
				if (t1 > tmin) { tmin = t1; axis = i; }
				tmax = Mathf.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			Vector3 n = Vector3.zero;
			if (axis >= 0) n[axis] = -Mathf.Sign(ray.direction[axis]);
			hit = new RaycastHit { point = ray.GetPoint(tmin), normal = n, distance = tmin, collider = this };
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 e = size * 0.5f, ax = t.TransformVector(new Vector3(e.x, 0, 0)), ay = t.TransformVector(new Vector3(0, e.y, 0)), az = t.TransformVector(new Vector3(0, 0, e.z));
				Vector3 ext = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
				return new Bounds(t.TransformPoint(center), ext * 2);
			}
		}
	}

	public class Rigidbody : Component
	{
		public bool useGravity = true, isKinematic;
		/// <summary>
		/// Both methods have empty bodies, so forces and torques do nothing here, unlike Unity.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { }
		public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static IEnumerable<Collider> Colliders() => Player.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hit = default;
			bool any = false;
			var ray = new Ray(origin, direction);
			foreach (Collider c in Colliders())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out RaycastHit h, maxDistance) && (!any || h.distance < hit.distance)) { hit = h; any = true; }
			return any;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Raycast(origin, direction, out RaycastHit _, maxDistance, layerMask);

		internal static void Reset() => touching.Clear();
		internal static void Step()
		{
			var list = Colliders().Select(c => (c, b: c.bounds)).ToList();
			list.Sort((p, q) => p.b.min.x.CompareTo(q.b.min.x));
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < list.Count; i++)
				for (int j = i + 1; j < list.Count && list[j].b.min.x <= list[i].b.max.x; j++)
				{
					var (a, b) = (list[i].c, list[j].c);
					// No Rigidbody is needed here, while Unity sends trigger messages only when
					// one of the pair has a Rigidbody.
					if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && list[i].b.Intersects(list[j].b))
						now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
				}
			foreach (var p in now) Notify(p, touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var p in touching) if (!now.Contains(p) && p.Item1.Active && p.Item2.Active) Notify(p, "OnTriggerExit");
			touching = now;
		}
		static void Notify((Collider a, Collider b) p, string message)
		{
			Send(p.a, p.b, message);
			Send(p.b, p.a, message);
		}
		static void Send(Collider self, Collider other, string message)
		{
			if (!self.Active || !other.Active) return;
			self.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}
	}
}
