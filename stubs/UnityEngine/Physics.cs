// Stand-in for the engine (UnityEngine): colliders and Physics queries against their world-space boxes.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		// A point at the object's position; BoxCollider gives its box.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			float d;
			// Rays meet the world axis-aligned box of the collider, so a rotated box is also hit
			// in its box's empty corners; Unity tests the collider's real shape.
			Bounds b = bounds;
			if (!enabled || !b.IntersectRay(ray, out d) || d > maxDistance)
				return false;
			hit.collider = this;
			hit.distance = d;
			hit.point = ray.GetPoint(d);
			Vector3 rel = hit.point - b.center, e = b.extents;
			float ax = e.x > 0f ? Mathf.Abs(rel.x / e.x) : 0f, ay = e.y > 0f ? Mathf.Abs(rel.y / e.y) : 0f, az = e.z > 0f ? Mathf.Abs(rel.z / e.z) : 0f;
			hit.normal = ax >= ay && ax >= az ? new Vector3(Mathf.Sign(rel.x), 0f, 0f) : ay >= az ? new Vector3(0f, Mathf.Sign(rel.y), 0f) : new Vector3(0f, 0f, Mathf.Sign(rel.z));
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		// The box's eight corners through the transform chain (scale, rotation, position), boxed again on the world axes.
		public override Bounds bounds
		{
			get
			{
				Vector3 scale = Vector3.one;
				for (Transform t = transform; t != null; t = t.parent)
					scale = Vector3.Scale(scale, t.localScale);
				Quaternion rot = transform.rotation;
				Vector3 pos = transform.position, e = size * 0.5f;
				Bounds b = new Bounds();
				for (int i = 0; i < 8; i++) {
					Vector3 c = center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
					Vector3 w = pos + rot * Vector3.Scale(c, scale);
					if (i == 0)
						b = new Bounds(w, Vector3.zero);
					else
						b.Encapsulate(w);
				}
				return b;
			}
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		// Enabled colliders of active objects whose layer is in the mask.
		static List<Collider> Live(int layerMask)
		{
			List<Collider> live = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0)
					live.Add(c);
			return live;
		}

		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			RaycastHit hit;
			foreach (Collider c in Live(layerMask))
				if (c.Raycast(ray, out hit, maxDistance))
					hits.Add(hit);
			// Hits come nearest first here; Unity returns RaycastAll hits in no set order.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hit = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return Live(layerMask).FindAll(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
		}
	}
}
