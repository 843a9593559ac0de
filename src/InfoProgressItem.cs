/*
 * Fills one labeled stat row with colored text, an icon and two overlapping bars whose widths are
 * fractions of a fixed 461-unit maximum. The text shows the current value in yellow and, when an
 * upgrade raises it, the gain in green. next_bar tracks the current value. current_bar tracks the
 * upgraded value and is visible only when an upgrade exists. The armor variant overrides the bars
 * once armor passes the normal threshold.
 */
using UnityEngine;

public class InfoProgressItem : BaseGuiElement
{

	/// <summary>
	/// A factor of 1 gives the full 461. A factor of 0.5 gives FloorToInt(230.5) = 230.
	/// </summary>
	private const int BAR_MAX_WIDTH = 461;

	public UILabel key_label;
	public UISprite current_bar;
	public UISprite next_bar;
	public UISprite icon;

	private UISprite icon_sprite;


	/// <summary>
	/// Delegates to the eight-argument overload with an empty bonus suffix.
	/// </summary>
	public void init(bool has_upgrade, string key, float current_value, float new_value, float min, float max, string icon)
	{
		init(has_upgrade, key, current_value, new_value, min, max, string.Empty, icon);
	}

	public void init(bool has_upgrade, string key, float current_value, float new_value, float min, float max, string bonus, string icon)
	{
		key_label.text = key + " [ffd800]" + StringHelper.format_cost(System.Math.Round(current_value, 1), " ");

		if (has_upgrade && new_value > current_value)
			key_label.text += " [00FF00]+" + StringHelper.format_cost(System.Math.Round(new_value - current_value, 1), " ");

		key_label.text += bonus;

		this.icon.spriteName = icon;
		this.icon.MakePixelPerfect();


		//next
		float factor = (current_value - min) / (max - min);
		next_bar.width = Mathf.FloorToInt(BAR_MAX_WIDTH * factor);
		if (has_upgrade)
		{
			//current
			factor = (new_value - min) / (max - min);
			current_bar.width = Mathf.FloorToInt(BAR_MAX_WIDTH * factor);
		}

		current_bar.cachedGameObject.SetActive(has_upgrade);
	}

	public void init(bool has_upgrade, string key, float current_value, float new_value, float min, float count, float total, string icon)
	{
		key_label.text = key + " [ffd800]" + StringHelper.format_cost(System.Math.Round(current_value, 1), " ");

		if (has_upgrade && new_value > current_value)
			key_label.text += " [00FF00]+" + StringHelper.format_cost(System.Math.Round(new_value - current_value, 1), " ");

		this.icon.spriteName = icon;
		this.icon.MakePixelPerfect();

		float factor = (count - min) / (total - min);
		next_bar.width = Mathf.FloorToInt(BAR_MAX_WIDTH * factor);
		if (has_upgrade)
		{
			// The upgraded bar adds the value gain to count. Example: count 3, gain 2, min 0,
			// total 10 gives 0.5 and a width of 230.
			factor = (count + (new_value - current_value) - min) / (total - min);
			current_bar.width = Mathf.FloorToInt(BAR_MAX_WIDTH * factor);
		}

		current_bar.gameObject.SetActive(has_upgrade);
	}

	public void init_armor_bars(bool has_upgrade, string key, float current_value, float new_value, float min, string icon)
	{
		//hard armor
		if (current_value > Config.NORMAL_ARMOR_VALUE)
		{
			init(false, key, current_value, Config.SILVER_ARMOR_VALUE, min, Config.SILVER_ARMOR_VALUE, string.Empty, icon);

			next_bar.spriteName = "bar_steel_fg";
			current_bar.alpha = 1f;
			current_bar.width = BAR_MAX_WIDTH;
			current_bar.cachedGameObject.SetActive(true);
		}
		else
		{
			init(has_upgrade, key, current_value, new_value, min, Config.NORMAL_ARMOR_VALUE, string.Empty, icon);
		}
	}

}
