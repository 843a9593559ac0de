/*
 * Skill effect that changes one named attribute of an object, either by a flat amount or by a
 * percentage added to its multiplier, and renders that effect as text for skill dialogs and scroll
 * tooltips. apply_bonuses changes the attribute; add_effect_description and get_scroll_description
 * only build SkillDescriptionParameter entries whose labels are localized from the effect's field.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class SkillEffectAttribute : SkillEffectBase<SkillEffectAttribute>
{
		public SkillEffectAttribute(Hashtable data) : base(data)
		{
		}

		public SkillEffectAttribute() : base()
		{
		}

		public override void apply_bonuses(ObjectBase obj)
		{
			Attribute attribute = obj.attributes.GetAttribute(this.field);
			// Objects without the attribute are left unchanged.
			if (attribute == null)
			{
				return;
			}
			if (this.type == SkillEffectBase.EffectType.NORMAL)
			{
				attribute.add_value += this.value;
			}
			else
			{
				// Percent values: 25 raises the multiplier by 0.25, and -100 lowers it by 1.
				attribute.multiplier += this.value / 100f;
			}
		}

		public override void add_effect_description(List<SkillDescriptionParameter> desk)
		{
			if (this.type == SkillEffectBase.EffectType.MULTIPLYER)
			{
				// A multiplier cut of 100% or more is shown as a "zero" message with no value.
				if (this.value <= -100f)
				{
					desk.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_effect_" + this.field + "_zero"), string.Empty, SkillDescriptionParameter.ParameterType.Negative, false));
					return;
				}
			}
			string text;
			// Zero counts as positive, so a value of 0 is shown as "+0".
			if (this.value < 0f)
			{
				text = string.Empty;
			}
			else
			{
				text = "+";
			}
			string text2 = text;
			string text3;
			if (this.type == SkillEffectBase.EffectType.MULTIPLYER)
			{
				text3 = "%";
			}
			else
			{
				text3 = string.Empty;
			}
			string text4 = text3;
			List<SkillDescriptionParameter> list = desk;
			string text5 = LanguageManager.get_key("skill_dialog_effect_" + this.field);
			string text6 = text2;
			float num = this.value;
			string text7 = text6 + num.ToString() + text4;
			int effect_type;
			// The entry type is 1 for a "+" value and 2 otherwise, cast to ParameterType;
			// MULTIPLYER -30 gives "-30%" with type 2.
			if (text2 == "+")
			{
				effect_type = 1;
			}
			else
			{
				effect_type = 2;
			}
			list.Add(new SkillDescriptionParameter(text5, text7, (SkillDescriptionParameter.ParameterType)effect_type, false));
		}

		public override List<SkillDescriptionParameter> get_scroll_description(SkillBase _skill)
		{
			List<SkillDescriptionParameter> list = new List<SkillDescriptionParameter>();
			// The sign prefix here is always "+".
			string text = "+";
			string text2;
			if (this.type == SkillEffectBase.EffectType.MULTIPLYER)
			{
				text2 = "%";
			}
			else
			{
				text2 = string.Empty;
			}
			string text3 = text2;
			string text4;
			// Upgraded values and ranges use the skill's own color prefix; otherwise a fixed
			// default color tag is used.
			if (_skill.base_class.get_param<bool>("_value_upgraded", false))
			{
				text4 = _skill.base_class.get_param<string>("_skills_color");
			}
			else
			{
				text4 = "[00FFF4]";
			}
			string text5 = text4;
			string text6;
			if (_skill.base_class.get_param<bool>("_range_upgraded", false))
			{
				text6 = _skill.base_class.get_param<string>("_skills_color");
			}
			else
			{
				text6 = "[00FFF4]";
			}
			string text7 = text6;
			// With several effects, only the first two are listed, both neutral and in the value
			// color; a single effect is listed from this effect as positive.
			if (_skill._effects.Length > 1)
			{
				List<SkillDescriptionParameter> list2 = list;
				string text8 = LanguageManager.get_key("skill_tooltip_" + _skill._effects[0].field);
				string string_color = text5;
				string text9 = text;
				float num = _skill._effects[0].value;
				list2.Add(new SkillDescriptionParameter(text8, string_color + text9 + num.ToString() + text3, SkillDescriptionParameter.ParameterType.Netural, false));
				string text10;
				// The second entry's suffix follows the second effect's type.
				if (_skill._effects[1].type == SkillEffectBase.EffectType.MULTIPLYER)
				{
					text10 = "%";
				}
				else
				{
					text10 = string.Empty;
				}
				text3 = text10;
				List<SkillDescriptionParameter> list3 = list;
				string text11 = LanguageManager.get_key("skill_tooltip_" + _skill._effects[1].field);
				string string_color2 = text5;
				string text12 = text;
				float num2 = _skill._effects[1].value;
				list3.Add(new SkillDescriptionParameter(text11, string_color2 + text12 + num2.ToString() + text3, SkillDescriptionParameter.ParameterType.Netural, false));
			}
			else
			{
				List<SkillDescriptionParameter> list4 = list;
				string text13 = LanguageManager.get_key("skill_tooltip_" + this.field);
				string string_color3 = text5;
				string text14 = text;
				float num3 = this.value;
				list4.Add(new SkillDescriptionParameter(text13, string_color3 + text14 + num3.ToString() + text3, SkillDescriptionParameter.ParameterType.Positive, false));
			}
			// A range above 1 adds a distance entry showing twice the range, so a range of 3 shows
			// "6".
			if (_skill.range > 1f)
			{
				List<SkillDescriptionParameter> list5 = list;
				string text15 = LanguageManager.get_key("skill_tooltip_distance");
				string string_color4 = text7;
				float num4 = _skill.range * 2f;
				list5.Add(new SkillDescriptionParameter(text15, string_color4 + num4.ToString(), SkillDescriptionParameter.ParameterType.Netural, false));
			}
			return list;
		}
}
