/*
 * Summons a unit instead of applying effects to targets. The skill's _unit_id selects an object
 * record, and a new unit is placed at the caster, scaled to the skill level, given to the current
 * player and deployed onto the field. The description shows that unit's stats from fake attributes
 * one level below the HQ, plus the damage per second of an aura skill if it has one. Placement
 * requires the base check, no safe zone and a deployable spot.
 */
using System.Collections;
using System.Collections.Generic;

public class SummonSkill : InstantSkill
{
	public SummonSkill()
	{
	}

	public override bool use_skill(bool force = false)
	{
		// A missing record, or one whose instance is not a UnitBase, returns false and deploys
		// nothing.
		int param = base_class.get_param<int>("_unit_id");
		Baseclass by_id = DataListBase<ObjectsList, Baseclass>.get_by_id(param);
		if (by_id != null)
		{
			UnitBase unitBase = by_id.get_new_instance() as UnitBase;
			if (unitBase != null)
			{
				// Passing the skill level lets summoned stats scale with it.
				if (unitBase.attributes is SummonObjectAttributes)
				{
					((SummonObjectAttributes)unitBase.attributes).set_skill_level(base_class.level);
				}
				// The order is position, owner, init, effects, then the army count and deployment.
				unitBase.set_position(caster_object.xf, caster_object.yf);
				unitBase.player = Config.current_player;
				unitBase.init();
				add_effects(unitBase);
				MonoSingleton<AttackManager>.Instance.army_count++;
				Config.field.deploy_unit(unitBase);
				return true;
			}
		}
		return false;
	}

	protected override ObjectAttributes create_attributes()
	{
		SummonObjectAttributes summonObjectAttributes = new SummonObjectAttributes();
		summonObjectAttributes.set_skill_level(base_class.level);
		return summonObjectAttributes;
	}

	public override List<SkillDescriptionParameter> get_skill_description()
	{
		List<SkillDescriptionParameter> list = new List<SkillDescriptionParameter>();
		int param = base_class.get_param<int>("_unit_id");
		Baseclass by_id = DataListBase<ObjectsList, Baseclass>.get_by_id(param);
		if (by_id != null)
		{
			set_fake_attributes(by_id, (int)Config.app_user.hq_level - 1);
			string text = base_class.get_param<string>("_skills_color");
			// Without a custom colour the default tag is used; a custom value is wrapped in
			// brackets, so "ABC" becomes "[ABC]".
			if (string.IsNullOrEmpty(text))
			{
				text = "[00FFF4]";
			}
			else
			{
				text = "[" + text + "]";
			}
			list.Add(new SkillDescriptionParameter(LanguageManager.get_key("unit_info_dialog_hitpoints"), attributes.max_hitpoints.value.ToString()));
			list.Add(new SkillDescriptionParameter(LanguageManager.get_key("unit_info_dialog_attack"), text + attributes.damage.value));
			list.Add(new SkillDescriptionParameter(LanguageManager.get_key("unit_info_dialog_deffence"), text + attributes.armor.value));
			Hashtable param2 = by_id.get_param<Hashtable>("_skills");
			// Only the first GallarReaperAura found is described; the loop stops there.
			foreach (string key in param2.Keys)
			{
				SkillBase skillBase = DataListBase<SkillsList, Baseclass>.get_by_name(key).get_new_class_instance() as SkillBase;
				if (skillBase is GallarReaperAura)
				{
					skillBase.set_fake_attributes(attributes);
					SkillEffectDot skillEffectDot = skillBase._effects[0] as SkillEffectDot;
					SkillDescriptionParameter skillDescriptionParameter = new SkillDescriptionParameter("[00FFF4]" + skillBase.base_class.name, LanguageManager.get_key("skill_tooltip_damage_per_second", new object[1]
					{
						skillEffectDot.damage_per_second
					}));
					skillDescriptionParameter.color_prefix = "[00FFF4]";
					list.Add(skillDescriptionParameter);
					break;
				}
			}
		}
		return list;
	}

	public override bool can_use_at_point(float x, float y)
	{
		// Coordinates are truncated for the safe zone check, so 3.7 becomes 3; it also requires
		// `contains` to return 0.
		return base.can_use_at_point(x, y) && Config.safe_zone_manager.contains((int)x, (int)y) == 0 && Config.field.can_place_deploy_unit(x, y);
	}

	/// <summary>
	/// Shows the error text and starts the safe zone fade.
	/// </summary>
	public override void show_cant_use_here_text()
	{
		Config.gui_manager.spawn_error_text(LanguageManager.get_key("attack_to_close"));
		Config.safe_zone_manager.start_fade();
	}
}
