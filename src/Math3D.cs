using UnityEngine;

/// <summary>
/// Geometry helpers for the field plane (x, z).
/// </summary>
public static class Math3D
{
	/// <summary>
	/// Where the segment from `from` to `to` first enters the bounds on the field plane; false
	/// when it misses them.
	/// </summary>
	public static bool get_projection_to_bounds(Bounds bounds, Vector3 from, Vector3 to, out Vector3 point)
	{
		Vector3 d = to - from;
		float enter = 0f, leave = 1f;
		bool hit = clip(from.x, d.x, bounds.min.x, bounds.max.x, ref enter, ref leave)
			&& clip(from.z, d.z, bounds.min.z, bounds.max.z, ref enter, ref leave);
		point = hit ? from + d * enter : from;
		return hit;
	}

	static bool clip(float p, float d, float min, float max, ref float enter, ref float leave)
	{
		if (d == 0f) return p >= min && p <= max;
		float a = (min - p) / d, b = (max - p) / d;
		enter = Mathf.Max(enter, Mathf.Min(a, b));
		leave = Mathf.Min(leave, Mathf.Max(a, b));
		return enter <= leave;
	}

	/// <summary>
	/// The rect with whole-pixel position and size.
	/// </summary>
	public static Rect RountRect(this Rect rect)
	{
		return new Rect(Mathf.Round(rect.x), Mathf.Round(rect.y), Mathf.Round(rect.width), Mathf.Round(rect.height));
	}
}
