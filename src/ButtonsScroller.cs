using UnityEngine;

/// <summary>
/// Two arrow buttons that page a scroll view back and forward. Each arrow shows only while the
/// view can still move that way.
/// </summary>
public class ButtonsScroller : BaseGuiElement
{
	public UIScrollView scroll_view;
	public UIButtonMessage btn_back;
	public UIButtonMessage btn_forward;
	public bool vertical;
	public float step = 0.25f;

	public override void Start()
	{
		setup_button(btn_back, "on_back");
		setup_button(btn_forward, "on_forward");
		scroll_view.onPositionUpdated += refresh;
		refresh();
	}

	void OnDestroy()
	{
		if (scroll_view != null)
			scroll_view.onPositionUpdated -= refresh;
	}

	/// <summary>
	/// Part of the content that lies outside the view (0 when it all fits).
	/// </summary>
	float overflow
	{
		get
		{
			Bounds b = scroll_view.bounds;
			Vector4 clip = scroll_view.panel.finalClipRegion;
			return vertical ? (b.max.y - b.min.y) - clip.w : (b.max.x - b.min.x) - clip.z;
		}
	}

	/// <summary>
	/// 0 at the start of the content, 1 at its end.
	/// </summary>
	float position
	{
		get
		{
			float over = overflow;
			if (over <= 0f)
				return 0f;
			Bounds b = scroll_view.bounds;
			Vector4 clip = scroll_view.panel.finalClipRegion;
			float offset = vertical ? b.max.y - (clip.y + clip.w / 2f) : (clip.x - clip.z / 2f) - b.min.x;
			return Mathf.Clamp01(offset / over);
		}
	}

	public void refresh()
	{
		bool can_scroll = overflow > 1f;
		float pos = position;
		btn_back.gameObject.SetActive(can_scroll && pos > 0.01f);
		btn_forward.gameObject.SetActive(can_scroll && pos < 0.99f);
	}

	public void set_scrolling(float value)
	{
		value = Mathf.Clamp01(value);
		if (vertical)
			scroll_view.SetDragAmount(0f, value, false);
		else
			scroll_view.SetDragAmount(value, 0f, false);
		refresh();
	}

	void on_back()
	{
		set_scrolling(position - step);
	}

	void on_forward()
	{
		set_scrolling(position + step);
	}
}
