using UnityEngine;

/// <summary>
/// Glides an effect (a shot's trail) toward EndPos, covering MoveSpeed times the frame time of the
/// remaining way each frame.
/// </summary>
public class PointLerp : MonoBehaviour
{
	public Vector3 EndPos;
	public float MoveSpeed = 10f;

	private bool _moving;

	/// <summary>
	/// Starts again; pooled effects are reused, so it is called on every shot before EndPos is set.
	/// </summary>
	public void ManualStart()
	{
		EndPos = transform.position;
		_moving = true;
	}

	void Update()
	{
		if (!_moving)
			return;
		transform.position = Vector3.Lerp(transform.position, EndPos, Mathf.Clamp01(MoveSpeed * Time.deltaTime));
	}
}
