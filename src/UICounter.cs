/*
 * Animates a UILabel from the shown number toward a target set by set_count, moving a fraction of
 * the remaining gap each frame and snapping once the gap is small. When the numbers meet it writes
 * the final text, calls on_complete and disables itself until set_count enables it again.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class UICounter : MonoBehaviour
{
	private UILabel _label;

	public string format = "{0}";

	private long _new_count;

	private long _cur_count;

	public float min_difference = 30f;

	public float divider = 30f;

	[HideInInspector]
	public bool is_frozen;

	/// <summary>
	/// Called each time the counter reaches its target.
	/// </summary>
	public SimpleDelegate on_complete;

	public void Start()
	{
		_label = GetComponent<UILabel>();
		_label.text = _new_count.ToString();
		_cur_count = _new_count;
	}

	public void set_count(long new_count, bool force = false)
	{
		_new_count = new_count;
		base.enabled = true;
		// force writes the label directly, so it needs _label, which Start assigns.
		if (force)
		{
			_cur_count = new_count;
			_label.text = string.Format(format, StringHelper.format_cost(_new_count));
		}
	}

	private void Update()
	{
		if (!is_frozen)
		{
			if (_cur_count != _new_count)
			{
				float num = (float)(_new_count - _cur_count);
				// With divider 30, a gap of 300 moves by 10 per frame; a gap of 30 or less is
				// closed in one step. Ceil moves a negative gap toward zero, so -300 moves by -10.
				if (Mathf.Abs(num) <= min_difference)
				{
					_cur_count += (long)num;
				}
				else
				{
					_cur_count += (long)Mathf.Ceil(num / divider);
				}
				_label.text = string.Format(format, StringHelper.format_cost(_cur_count));
			}
			else
			{
				_label.text = string.Format(format, StringHelper.format_cost(_cur_count));
				if (on_complete != null)
				{
					on_complete();
				}
				base.enabled = false;
			}
		}
	}
}
