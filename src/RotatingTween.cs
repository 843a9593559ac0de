using UnityEngine;

/// <summary>
/// Turns the object from its current local rotation to the end_rot angles.
/// </summary>
public class RotatingTween : BaseTween
{
	public Vector3 end_rot;
	private Quaternion _from;

	protected override void on_start()
	{
		_from = transform.localRotation;
	}

	protected override void sample(float factor)
	{
		transform.localRotation = Quaternion.Slerp(_from, Quaternion.Euler(end_rot), factor);
	}
}
