using UnityEngine;

/// <summary>
/// One building of the building shop. It shows price, build time and how many more may be built;
/// buying closes the shop and hands the building to the placing tool.
/// </summary>
public class BuildingsDialogItem : ShopDialogItem
{
	public Baseclass baseclass;

	private bool _locked;

	public override void init(object data)
	{
		baseclass = data as Baseclass;
		gameObject.name = baseclass.tag;
		title.text = baseclass.name;
		setup_button(info, "on_info");
		setup_icon();
		refresh();
	}

	protected virtual void setup_icon()
	{
		icon_installer.SetupIcon(baseclass.shop_icon, Config.gui_manager.icons_atlas);
	}

	public override bool isFocused(Baseclass compareTo)
	{
		return compareTo != null && compareTo.tag == baseclass.tag;
	}

	public override void refresh()
	{
		if (baseclass == null || _info_showed)
			return;

		int count = FieldCacheManager.count(FieldCacheManager.TAG_CACHE, baseclass.tag);
		int limit = LimitationManager.get_limit(baseclass.tag);
		counter.text = count + "/" + limit;
		timer.text = StringHelper.seconds_to_time(baseclass.stage_length);

		int gold_cost = baseclass.cost_gold;
		icon_gold.gameObject.SetActive(gold_cost > 0);
		icon_money.gameObject.SetActive(gold_cost <= 0);
		cost.text = StringHelper.format_cost(gold_cost > 0 ? gold_cost : baseclass.cost_money, " ");

		// Locked below the HQ level the building needs, or when the limit is reached.
		if (baseclass.require_hg_level > LimitationManager.current_hg_level)
		{
			_locked = true;
			lock_text.text = LanguageManager.get_key("bld_on_field_upgrade_hall", baseclass.require_hg_level);
		}
		else if (count >= limit)
		{
			_locked = true;
			lock_text.text = LanguageManager.get_key("bld_shop_dialog_max_count", baseclass.name);
		}
		else
		{
			_locked = false;
			lock_text.text = string.Empty;
		}
		set_lock(_locked);
	}

	protected override void on_info()
	{
		base.on_info();
		lock_text.text = baseclass.description;
	}

	protected override void hide_info()
	{
		base.hide_info();
		refresh();
	}

	protected override void buy()
	{
		if (_locked)
		{
			MonoSingleton<SoundManager>.Instance.play("gui/impossible");
			return;
		}

		wnd.close_all();
		Config.field.set_tool("nbuy", baseclass);
	}
}
