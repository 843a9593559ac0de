using UnityEngine;

/// <summary>
/// Coins effect over a building that loses loot: set_alpha shows it, then it fades out.
/// </summary>
public class MoneyStole : MonoBehaviour
{
	public float fade_time = 1f;

	private Renderer[] _renderers;
	private float _alpha;

	void Awake()
	{
		_renderers = GetComponentsInChildren<Renderer>();
	}

	public void set_alpha(float alpha)
	{
		_alpha = alpha;
		apply_alpha();
	}

	void Update()
	{
		if (_alpha <= 0f)
			return;
		_alpha = Mathf.Max(0f, _alpha - Time.deltaTime / fade_time);
		apply_alpha();
	}

	void apply_alpha()
	{
		foreach (Renderer r in _renderers)
		{
			Color c = r.material.color;
			c.a = _alpha;
			r.material.color = c;
			r.enabled = _alpha > 0f;
		}
	}
}
