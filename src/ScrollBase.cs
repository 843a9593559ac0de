/*
 * Scroll types find their class data by their own runtime type name, so a subclass's name selects
 * both its base class and its help description.
 */
using System.Collections.Generic;

public class ScrollBase
{
    public Baseclass base_class
    {
        get{ return ObjectBase.class_baseclass_from_name(GetType().Name); }
    }

    public virtual List<SkillDescriptionParameter> get_description()
    {
        return SkillHelper.get_scroll_help(base_class);
    }
}

public class SkillScrollBase : ScrollBase
{
    
}
