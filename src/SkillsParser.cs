/*
 * Builds skill classes from skills.json, treating timing and range keys as floats, and registers
 * each one directly in the skills registry.
 */
using System;
using System.Collections;

public class SkillsParser : BaseParser
{

    public SkillsParser()
    {
        add_float_fields(new string[] 
        {
            "_projectile_speed",
            "_countdown",
            "_range",
            "_duration",
            "_casting_time",
            "_activate_range",
        }
        );
    }


    override public void load_classes(string data)
    {

        PerfomanceHelper.start_measure("Skill parser");

        Hashtable ht = MiniJsonExtensions.hashtableFromJson(data);

        foreach (DictionaryEntry de in ht)
        {
            string classname = de.Key.ToString();
            // Unknown type names give null, which is passed to Baseclass as is.
            Type class_name = Type.GetType(classname);

            Baseclass bc = new Baseclass(class_name, parse_hashtable(de.Value as Hashtable));

            // Calls the base registry directly; no extra indexing like ObjectsList.add happens
            // here.
            DataListBase<SkillsList, Baseclass>.add(bc);
        }

        PerfomanceHelper.end_measure_and_print("Skill parser", false);
    }

}
