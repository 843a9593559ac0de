using UnityEngine;

/// <summary>
/// Screen message: it rises slowly, fades over its last second and then removes itself.
/// </summary>
public class FloatingText : MonoBehaviour
{
	public UILabel label;
	public GameObject background;
	public float life_time = 2.5f;
	public float rise_speed = 20f;

	private float _time;

	public void init(string text, Color color, int size, bool back_visible)
	{
		label.text = text;
		label.color = color;
		label.fontSize = size;
		background.SetActive(back_visible);
		_time = 0f;
	}

	void Update()
	{
		_time += Time.deltaTime;
		transform.localPosition += Vector3.up * rise_speed * Time.deltaTime;
		label.alpha = Mathf.Clamp01(life_time - _time);
		if (_time >= life_time)
			Destroy(gameObject);
	}
}
