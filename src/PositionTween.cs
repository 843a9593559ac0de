using UnityEngine;

/// <summary>
/// Slides the object from its local position at Start to end_position.
/// </summary>
public class PositionTween : BaseTween
{
	public Vector3 end_position;
	private Vector3 _from;

	void Start()
	{
		start_tween();
	}

	protected override void on_start()
	{
		_from = transform.localPosition;
	}

	protected override void sample(float factor)
	{
		transform.localPosition = Vector3.Lerp(_from, end_position, factor);
	}
}
