// Stand-in for the engine (UnityEngine): Ray, RaycastHit and Plane.
namespace UnityEngine
{
	public struct Ray
	{
		Vector3 _direction;
		public Vector3 origin;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; _direction = direction.normalized; }

		public Vector3 direction { get { return _direction; } set { _direction = value.normalized; } }

		public Vector3 GetPoint(float distance) { return origin + _direction * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;

		/// <summary>
		/// This always gives the collider's transform. Unity gives the attached rigidbody's
		/// transform when there is one.
		/// </summary>
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct Plane
	{
		public Vector3 normal;
		public float distance;

		public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }

		public bool Raycast(Ray ray, out float enter)
		{
			float d = Vector3.Dot(ray.direction, normal);
			if (Mathf.Abs(d) < 1e-6f) {
				enter = 0f;
				return false;
			}
			enter = -(Vector3.Dot(ray.origin, normal) + distance) / d;
			return enter > 0f;
		}
	}
}
