using UnityEngine;

/// <summary>
/// One unit type in a camp or attack log: icon, count and, when given, its level. icon_shield marks
/// defence units.
/// </summary>
public class CampUnits : BaseGuiElement
{
	public UISprite icon;
	public UISprite icon_shield;
	public UILabel count;
	public UILabel level;

	public void init(Baseclass unit, int unit_count, string unit_level)
	{
		icon.spriteName = unit.shop_icon;
		count.text = "x" + unit_count;
		level.gameObject.SetActive(!string.IsNullOrEmpty(unit_level));
		level.text = unit_level;
		setup_tooltip(gameObject, unit.name);
	}
}
