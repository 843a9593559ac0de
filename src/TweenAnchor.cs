/*
 * Animates the absolute offset of one UIRect anchor point between two integers; the UITweener base
 * supplies the factor, and Begin captures the anchor's current offset as the start value.
 */
using UnityEngine;

/// <summary>
/// Tween the anchor value in UIWidget (left/right/bottom/top).
/// </summary>

[AddComponentMenu("NGUI/Tween/Tween Anchor")]
public class TweenAnchor : UITweener {
	UIRect.AnchorPoint anchor;
	public int from = 1;
	public int to = 1;
	
	public UIRect.AnchorPoint cachedAnchor { get { return anchor; } set { anchor = value; } }
	
	/// <summary>
	/// Reads 0 while no anchor is assigned.
	/// </summary>
	public int value { get { return (cachedAnchor != null) ? cachedAnchor.absolute : 0; } set { cachedAnchor.absolute = value; } }

	/// <summary>
	/// Tween's current value.
	/// </summary>

	protected override void OnUpdate (float factor, bool isFinished) { value = Mathf.CeilToInt(Mathf.Lerp(from, to, factor)); }

	/// <summary>
	/// Start the tweening operation.
	/// </summary>

	static public TweenAnchor Begin (GameObject go, float duration, int end_value, UIRect.AnchorPoint anchor)
	{
		TweenAnchor comp = UITweener.Begin<TweenAnchor>(go, duration);
		// The anchor is assigned before reading value, so the start comes from this anchor.
		comp.anchor = anchor;
		comp.from = comp.value;
		comp.to = end_value;

		// A zero or negative duration samples the end state once and stops the tween.
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}

	public override void SetStartToCurrentValue () { from = value; }
	public override void SetEndToCurrentValue () { to = value; }
}
