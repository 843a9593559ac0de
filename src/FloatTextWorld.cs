using UnityEngine;

/// <summary>
/// Message over a point of the field: it follows that point on screen while rising, fades over its
/// last second and then removes itself.
/// </summary>
public class FloatTextWorld : MonoBehaviour
{
	public UILabel label;
	public float life_time = 1.5f;
	public float rise_speed = 40f;

	private Vector3 _world_position;
	private float _time;

	public void init(string text, int size, Color color, Vector3 world_position)
	{
		label.text = text;
		label.color = color;
		label.fontSize = size;
		_world_position = world_position;
		_time = 0f;
		update_position();
	}

	void Update()
	{
		_time += Time.deltaTime;
		update_position();
		label.alpha = Mathf.Clamp01(life_time - _time);
		if (_time >= life_time)
			Destroy(gameObject);
	}

	/// <summary>
	/// Screen point with the origin moved to the centre, in GUI units.
	/// </summary>
	void update_position()
	{
		Vector3 pos = Camera.main.WorldToScreenPoint(_world_position);
		pos.x -= Screen.width / 2;
		pos.y -= Screen.height / 2;
		pos.z = 0f;
		transform.localPosition = pos * Config.gui_manager.current_scale + Vector3.up * rise_speed * _time;
	}
}
