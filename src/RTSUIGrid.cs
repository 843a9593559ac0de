/*
 * Stacks the added rows from top to bottom. Reposition sets each row's target from the heights of
 * the rows above it, then either snaps the rows there or leaves Update to ease them a fraction per
 * frame until all have arrived. on_reposition_finished fires once either way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Vertical list of rows whose heights may change (e.g. a row that opens). Reposition stacks them
/// down from y 0 and, with animateSmoothly, slides them there over a few frames.
/// </summary>
public class RTSUIGrid : MonoBehaviour
{
	public bool animateSmoothly = true;
	/// <summary>
	/// Setting this true makes the next Update run Reposition.
	/// </summary>
	public bool repositionNow;
	public float speed = 12f;
	public Action on_reposition_finished;

	private List<BaseGuiElement> _items = new List<BaseGuiElement>();
	private List<Vector3> _targets = new List<Vector3>();
	private bool _is_repositioning;

	public bool is_repositioning
	{
		get { return _is_repositioning; }
	}

	public void add_item(BaseGuiElement item)
	{
		_items.Add(item);
	}

	public void reset()
	{
		_items.Clear();
		_targets.Clear();
		_is_repositioning = false;
	}

	public void Reposition()
	{
		repositionNow = false;
		_targets.Clear();
		float y = 0f;
		foreach (BaseGuiElement item in _items)
		{
			// With heights 40, 60 and 30, the targets are y 0, -40 and -100.
			_targets.Add(new Vector3(0f, -y, 0f));
			y += item.height;
		}

		if (animateSmoothly)
		{
			_is_repositioning = true;
			return;
		}

		for (int i = 0; i < _items.Count; i++)
			_items[i].cachedTransform.localPosition = _targets[i];
		finish();
	}

	void Update()
	{
		if (repositionNow)
			Reposition();
		if (!_is_repositioning)
			return;

		bool done = true;
		// With speed 12 at 60 fps the factor is 0.2, so each frame covers a fifth of the remaining
		// distance. The clamp stops long frames from overshooting.
		float factor = Mathf.Clamp01(speed * Time.deltaTime);
		for (int i = 0; i < _items.Count; i++)
		{
			Transform t = _items[i].cachedTransform;
			Vector3 pos = Vector3.Lerp(t.localPosition, _targets[i], factor);
			// A squared distance under 0.25 means within 0.5 units; the row snaps to its target
			// and counts as done.
			if ((pos - _targets[i]).sqrMagnitude < 0.25f)
				pos = _targets[i];
			else
				done = false;
			t.localPosition = pos;
		}
		if (done)
			finish();
	}

	void finish()
	{
		_is_repositioning = false;
		if (on_reposition_finished != null)
			on_reposition_finished();
	}
}
