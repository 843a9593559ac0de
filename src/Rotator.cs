using UnityEngine;

/// <summary>
/// Spins the object by angle degrees per second; add_force adds a turn about the vertical axis
/// (a drag on a model preview) that is spent over a few frames.
/// </summary>
public class Rotator : MonoBehaviour
{
	public Vector3 angle;
	public float damping = 5f;

	private float _force;

	public void add_force(float force)
	{
		_force += force;
	}

	void Update()
	{
		float turn = _force * Mathf.Clamp01(damping * Time.deltaTime);
		_force -= turn;
		transform.Rotate(angle * Time.deltaTime + Vector3.up * turn);
	}
}
