using UnityEngine;

/// <summary>
/// Screen message with an icon after the text: it rises from position, fades over its last second
/// and then removes itself.
/// </summary>
public class FloatingTextWithIcon : MonoBehaviour
{
	public UILabel label;
	public UISprite icon;
	public float life_time = 2.5f;
	public float rise_speed = 30f;

	private float _time;

	public void init(string text, int size, Color color, Vector3 position, UIAtlas atlas, string icon_name, Vector2 icon_size)
	{
		label.text = text;
		label.color = color;
		label.fontSize = size;
		icon.atlas = atlas;
		icon.spriteName = icon_name;
		icon.width = Mathf.RoundToInt(icon_size.x);
		icon.height = Mathf.RoundToInt(icon_size.y);
		transform.localPosition = position;
		_time = 0f;
	}

	void Update()
	{
		_time += Time.deltaTime;
		transform.localPosition += Vector3.up * rise_speed * Time.deltaTime;
		float alpha = Mathf.Clamp01(life_time - _time);
		label.alpha = alpha;
		icon.alpha = alpha;
		if (_time >= life_time)
			Destroy(gameObject);
	}
}
