/*
 * Builds upgrade classes from upgrades.json using only the base rules, since no float keys are
 * added.
 */
using System;
using System.Collections;

public class UpgradesParser : BaseParser
{

    public UpgradesParser()
    {
    }


    override public void load_classes(string data)
    {

        PerfomanceHelper.start_measure("Upgrade parser");

        Hashtable ht = MiniJsonExtensions.hashtableFromJson(data);

        foreach (DictionaryEntry de in ht)
        {
            string classname = de.Key.ToString();
            Type class_name = Type.GetType(classname);

            UpgradeBaseclass bc = new UpgradeBaseclass(class_name, parse_hashtable(de.Value as Hashtable));

            // Registers under a different closed generic type than SkillsParser uses, because the
            // element type here is UpgradeBaseclass.
            DataListBase<SkillsList, UpgradeBaseclass>.add(bc);
        }

        PerfomanceHelper.end_measure_and_print("Upgrade parser", false);
    }

}
