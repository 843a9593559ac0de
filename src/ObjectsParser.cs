/*
 * Builds object classes from objects.json, marking unit and combat stats as floats so numbers in
 * those keys become floats at any nesting level.
 */
using System;
using System.Collections;
using UnityEngine;

public class ObjectsParser : BaseParser {

    public ObjectsParser() {
        add_float_fields(new string[]
                         {
                            "_x",
                            "_y",
                            "_object_height",
                            "_projectile_speed",
                            "_shadow_size",
                            "_physics_size",
                            "_rotation_speed",
                            "_damage",
                            "_armor",
                            "_hitpoints",
                            "_speed",
                            "_attack_rate",
                            "_attack_aoe",
                            "_range",
                            "_agr_radius",
                            "_hover_height",
                            "_scale",
                            "_preview_scale",
                            "_damage_bonus",
                            "_damage_grow",
                            "_armor_grow",
                            "_countdown",
                            "_duration",
                            "_primary_damage_multiplier",
                            "_defence_damage_multiplier",
                            "_casting_time",
                            "_selection_size",
                            "_defence_attack_aoe",
                            "_safety_range",
                            "_defence_speed",
                            "_defence_hitpoints",
                            "_defence_damage",
                         });
    }


    override public void load_classes(string data) {
        PerfomanceHelper.start_measure("Object parser");

        Hashtable ht = MiniJsonExtensions.hashtableFromJson(data);

        foreach(DictionaryEntry de in ht) {
            string classname = de.Key.ToString();

            // Each top-level key is a type name; Type.GetType gives null for an unknown name, and
            // that null is still passed on.
            Type class_name = Type.GetType(classname);

            Baseclass bc = new Baseclass(class_name, parse_hashtable(de.Value as Hashtable));

            // Goes through ObjectsList.add rather than the base add, so the class_id map and the
            // department index are filled too.
            ObjectsList.add(bc);
        }

        PerfomanceHelper.end_measure_and_print("Object parser", false);
    }
}
