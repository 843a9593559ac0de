// Stand-in for the engine (UnityEngine): Camera (projection math from its transform and the screen size).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float _aspect = -1f;

		// Only set while a camera draws, and nothing draws here.
		public static Camera current { get { return null; } }

		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in FindObjectsOfType(typeof(Camera))) {
					if (!c.enabled)
						continue;
					if (c.gameObject.tag == "MainCamera")
						return c;
					if (first == null)
						first = c;
				}
				return first;
			}
		}

		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		// kept as set; the screen math above works from the projection values
		public Matrix4x4 projectionMatrix { get; set; }
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float aspect { get { return _aspect > 0f ? _aspect : (float)Screen.width / Mathf.Max(1, Screen.height); } set { _aspect = value; } }

		// Nothing is drawn here, and the projection is worked out on each call anyway.
		public void Render() { }

		// Half the view's height and width at distance 1 (perspective) or in world units (orthographic).
		Vector2 HalfSize()
		{
			float hh = orthographic ? orthographicSize : Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(hh * aspect, hh);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 half = HalfSize();
			float d = orthographic ? 1f : l.z;
			float nx = l.x / (half.x * d), ny = l.y / (half.y * d);
			return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, l.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector2 half = HalfSize();
			float nx = s.x / Screen.width * 2f - 1f, ny = s.y / Screen.height * 2f - 1f;
			float d = orthographic ? 1f : s.z;
			return transform.position + transform.rotation * new Vector3(nx * half.x * d, ny * half.y * d, s.z);
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
			return new Ray(origin, dir);
		}
	}
}
