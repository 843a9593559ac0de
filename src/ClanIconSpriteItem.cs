using UnityEngine;

/// <summary>
/// Emblem choice of the clan emblem editor; a click reports its index.
/// </summary>
public class ClanIconSpriteItem : BaseGuiElement
{
	public UISprite icon;
	public UISprite selection;
	public UIButtonMessage button;

	private int _index;
	private SelectColorDelegate _on_select;

	public void init(string sprite_name, int index, SelectColorDelegate on_select)
	{
		_index = index;
		_on_select = on_select;
		icon.spriteName = sprite_name;
		setup_button(button, "on_click");
	}

	public bool selected
	{
		set { selection.gameObject.SetActive(value); }
	}

	void on_click()
	{
		_on_select(_index);
	}
}
