using UnityEngine;

/// <summary>
/// Icon of one active scroll buff in the attack units panel.
/// </summary>
public class BuffCell : BaseGuiElement
{
	public IconInstaller icon;

	private BuffData _data;

	public void init(BuffData data)
	{
		_data = data;
		icon.SetupIcon(data.scroll_class.shop_icon, Config.gui_manager.icons_atlas);
		setup_tooltip(gameObject, data.scroll_class.name);
	}

	public bool is_same_buff(BuffData data)
	{
		return _data == data;
	}
}
