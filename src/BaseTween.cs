using UnityEngine;

/// <summary>
/// Own small tween: start_tween runs it over durration seconds, sampling 0..1 each frame.
/// </summary>
public abstract class BaseTween : MonoBehaviour
{
	public float durration = 0.3f;
	private float _time = -1f;

	public void start_tween()
	{
		_time = 0f;
		on_start();
		sample(0f);
	}

	protected abstract void on_start();
	protected abstract void sample(float factor);

	protected void Update()
	{
		if (_time < 0f)
			return;

		_time += Time.deltaTime;
		float factor = durration > 0f ? Mathf.Clamp01(_time / durration) : 1f;
		sample(factor);
		if (factor >= 1f)
			_time = -1f;
	}
}
