/*
 * Scroll whose description comes from another skill: it reads the skill id from the "_skill"
 * param, looks it up in SkillsList, makes a new instance and returns that skill's description.
 */
using UnityEngine;
using System.Collections.Generic;

public class GallarReaperScrollLevel7 : SkillScrollBase {

    public override List<SkillDescriptionParameter> get_description() {
        int skill_id = base_class.get_param<int>("_skill");
        Baseclass skill_class = DataListBase<SkillsList, Baseclass>.get_by_id(skill_id);
        SkillBase skill = skill_class.get_new_class_instance() as SkillBase;
        return skill.get_skill_description();
    }

}
