using UnityEngine;

/// <summary>
/// Colour swatch of the clan emblem editor; a click reports its index.
/// </summary>
public class ClanIconColorItem : BaseGuiElement
{
	public UISprite color_sprite;
	public UISprite selection;
	public UIButtonMessage button;

	private int _index;
	private SelectColorDelegate _on_select;

	public void init(Color color, int index, SelectColorDelegate on_select)
	{
		_index = index;
		_on_select = on_select;
		color_sprite.color = color;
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
