using UnityEngine;

/// <summary>
/// Makes a garrison unit standing in the home base look around now and then.
/// </summary>
public class UnitIdleAnimation : MonoBehaviour
{
	private UnitBase _unit;
	private float _next_time;

	void Start()
	{
		_unit = GetComponent<UnitBase>();
		_next_time = Time.time + Random.Range(2f, 6f);
	}

	void Update()
	{
		if (Time.time < _next_time)
			return;
		_next_time = Time.time + Random.Range(3f, 8f);

		if (_unit == null || _unit.is_dead || _unit.is_moving)
			return;

		float angle = Random.Range(0f, 2f * Mathf.PI);
		_unit.look_at(_unit.object_transform.position + new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)));
		_unit.play_idle_animation();
	}
}
