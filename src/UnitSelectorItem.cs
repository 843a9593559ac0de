/*
 * One unit slot in a selection panel: init stores the user item and builds its icon, skill badge,
 * counts and tooltip. The use button toggles selection, telling the panel to use or unuse the item
 * and switching the background sprite. refresh updates the count and size labels and reports
 * whether any units (including queued ones) remain.
 */
using UnityEngine;

public class UnitSelectorItem : BaseGuiElement
{
	public UILabel count;

	public UIButtonMessage use_btn;

	public UISprite background;

	public UISprite skill_icon;

	public GameObject skill_icon_container;

	[HideInInspector]
	public AttackUnitsPanel panel;

	private bool m_selected;

	public UserItem user_item;

	public IconInstaller icon_sprite;

	public GameObject size_container;

	public UILabel size_label;

	[HideInInspector]
	public bool disabled;

	public override void Start()
	{
		setup_button(use_btn, "on_use");
	}

	public virtual void init(UserItem user_item)
	{
		this.user_item = user_item;
		init_icon();
		set_skill_icon();
		refresh();
		init_tooltip();
	}

	public void set_skill_icon()
	{
		// The skill badge is left untouched in deploy mode or when no skill icon widget is
		// assigned.
		if (!skill_icon || Config.mode == StageMode.MODE_DEPLOY)
		{
			return;
		}
		SkillBase selected_skill = UpgradesManager.get_selected_skill(user_item);
		skill_icon_container.SetActive(selected_skill != null);
		if (selected_skill != null)
		{
			skill_icon.spriteName = selected_skill.base_class.get_param<string>("_icon");
		}
	}

	protected virtual void init_tooltip()
	{
		setup_tooltip(use_btn.gameObject, user_item.baseclass.name);
	}

	/// <summary>
	/// Width passed to the icon installer; subclasses can override it for other slot sizes.
	/// </summary>
	protected virtual float icon_width => 118f;

	protected virtual void init_icon()
	{
		icon_sprite.IconPivot = UIWidget.Pivot.Bottom;
		icon_sprite.depth = 1;
		icon_sprite.reliativeWidth = icon_width;
		icon_sprite.SetupIcon(user_item.baseclass.shop_icon, Config.gui_manager.icons_atlas);
	}

	public virtual bool refresh()
	{
		count.text = user_item.count_with_queue + "x";
		// Returns false with no units left, and leaves the size widget as it was.
		if (user_item.count_with_queue == 0)
		{
			return false;
		}
		// The size label appears only in deploy mode and only when real units, not just queued
		// ones, are available.
		if (user_item.count == 0 || Config.mode != StageMode.MODE_DEPLOY)
		{
			size_container.gameObject.SetActive(value: false);
		}
		else
		{
			size_container.gameObject.SetActive(value: true);
			size_label.text = user_item.baseclass.size.ToString();
		}
		return true;
	}

	protected virtual void on_use()
	{
		// Items with no units or marked disabled ignore presses.
		if (user_item.count_with_queue > 0 && !disabled)
		{
			if (!selected)
			{
				panel.on_use(user_item);
			}
			else
			{
				panel.on_unuse(user_item);
			}
			// The flag is flipped after notifying the panel, so the panel sees the state before
			// the toggle.
			selected = !selected;
		}
	}

	public virtual bool selected
	{
		get
		{
			return m_selected;
		}
		set
		{
			m_selected = value;
			if (value)
			{
				background.spriteName = "win_dialog_unit_bg_selected";
			}
			else
			{
				background.spriteName = "win_dialog_unit_bg";
			}
		}
	}

	public virtual UserItem item => user_item;
}
