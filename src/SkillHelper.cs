using System.Collections.Generic;

/// <summary>
/// Help lines of a scroll: what each effect of the scroll's skill (_skill) does.
/// </summary>
public class SkillHelper
{
	public static List<SkillDescriptionParameter> get_scroll_help(Baseclass scroll)
	{
		List<SkillDescriptionParameter> help = new List<SkillDescriptionParameter>();
		Baseclass skill_class = DataListBase<SkillsList, Baseclass>.get_by_id(scroll.get_param<int>("_skill"));
		SkillBase skill = skill_class == null ? null : skill_class.get_new_class_instance() as SkillBase;
		if (skill == null || skill.effects == null) return help;
		foreach (ISkillEffect effect in skill.effects)
		{
			help.AddRange(effect.get_scroll_description(skill));
		}
		return help;
	}
}
