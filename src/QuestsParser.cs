/*
 * Builds quest classes from quests.json; each top-level key is a type name and its table is parsed
 * with the multiplier and duration keys read as floats.
 */
using System;
using System.Collections;
using UnityEngine;

 public class QuestsParser : BaseParser {

    public QuestsParser() {
        add_float_fields(new string[] 
            {
                "multiplier",
                "essence_multiplier",
                "buildings_multiplier",
                "unit_multiplier",
                "capacity_multiplier",
                "_duration",
            });
    }


    override public void load_classes(string data) {
        PerfomanceHelper.start_measure("Quest parser");

        Hashtable ht = MiniJsonExtensions.hashtableFromJson(data);

        foreach(DictionaryEntry de in ht) {
            string classname = de.Key.ToString();
            Type class_name = Type.GetType(classname);

            // Goal, requirement and reward tables inside each quest are turned into objects by the
            // base parsing rules.
            QuestBaseclass bc = new QuestBaseclass(class_name, parse_hashtable(de.Value as Hashtable));

            QuestsList.add(bc);
        }

        PerfomanceHelper.end_measure_and_print("Quest parser", false);
    }

}
