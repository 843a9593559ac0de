using UnityEngine;

/// <summary>
/// Fades the widget or panel on this object from its current alpha to end_alpha.
/// </summary>
public class AlphaTween : BaseTween
{
	public float end_alpha = 1f;
	private UIRect _rect;
	private float _from;

	protected override void on_start()
	{
		if (_rect == null)
			_rect = GetComponent<UIRect>();
		_from = _rect != null ? _rect.alpha : end_alpha;
	}

	protected override void sample(float factor)
	{
		if (_rect != null)
			_rect.alpha = Mathf.Lerp(_from, end_alpha, factor);
	}
}
