using UnityEngine;

/// <summary>
/// Fits the chat panels to the screen height and scrolls them back to the newest line. The clan
/// chat loses clan_header_height at the top for its header.
/// </summary>
public class ChatResizer : MonoBehaviour
{
	public Transform content_transform;
	public UIPanel common_panel;
	public UIPanel clan_panel;
	public UIWidget background;
	public float top_margin = 80f;
	public float bottom_margin = 100f;
	public float clan_header_height = 60f;

	private bool _common = true;

	public void common_chat_mode(bool common)
	{
		_common = common;
		resize();
	}

	public void resize()
	{
		float height = Config.gui_manager.ui_root.activeHeight - top_margin - bottom_margin;
		background.height = Mathf.RoundToInt(height);
		set_clip_height(common_panel, height);
		set_clip_height(clan_panel, height - clan_header_height);
	}

	void set_clip_height(UIPanel panel, float height)
	{
		Vector4 clip = panel.baseClipRegion;
		// The newest line sits at y 0 and older ones below it, so the clip spans down from 0.
		panel.baseClipRegion = new Vector4(clip.x, -height / 2f, clip.z, height);
	}

	public void reset_panel_position()
	{
		UIPanel panel = _common ? common_panel : clan_panel;
		UIScrollView view = panel.GetComponent<UIScrollView>();
		if (view != null)
			view.ResetPosition();
	}
}
