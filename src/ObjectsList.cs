/*
 * Registry of object classes that also indexes shoppable ones by race and then by shop department.
 */
using System.Collections.Generic;

public class ObjectsList : DataListBase<ObjectsList, Baseclass> {
    public static Dictionary<string, Dictionary<string, List<Baseclass>>> departments = new Dictionary<string, Dictionary<string, List<Baseclass>>>();

    public static List<Baseclass> get_department(string race, string dep) {
        // Both lookups use the dictionary indexer, so an unknown race or department throws
        // KeyNotFoundException.
        return departments[race][dep];
    }

    public static List<Baseclass> get_units_by_race(string race) {
        return departments[race]["units"];
    }

    public static Baseclass get_baseclass_by_tag(string tag, string race) {
        // Linear scan over all registered classes; returns the first match in enumeration order,
        // or null.
        foreach(var bc in DataListBase<ObjectsList, Baseclass>.id_to_baseclass) {
            if(bc.Value.tag == tag && bc.Value.race == race) {
                return bc.Value;
            }
        }
        return null;
    }

    public static Baseclass get_shoppable_baseclass_by_tag(string tag, string race) {
        foreach(var bc in DataListBase<ObjectsList, Baseclass>.id_to_baseclass) 
        if(bc.Value.tag == tag && bc.Value.shoppable && bc.Value.race == race) 
        {
            return bc.Value;
        }
        return null;
    }

    new public static void add(Baseclass bc) {
        DataListBase<ObjectsList, Baseclass>.add(bc);
        // Also stores the class under its class_id, so a later class with the same id replaces the
        // earlier one in this map.
        DataListBase<ObjectsList, Baseclass>.id_to_baseclass[bc.class_id] = bc;

        // Only shoppable classes are grouped: each goes into departments[_race][_shop_department],
        // and missing levels are created on demand.
        if(bc.get_param<bool>("_shoppable")) {
            string race = bc.get_param<string>("_race");
            if(!departments.ContainsKey(race)) {
                departments[race] = new Dictionary<string, List<Baseclass>>();
            }

            var dict = departments[race];

            string dep = bc.get_param<string>("_shop_department");

            if(!dict.ContainsKey(dep)) {
                dict[dep] = new List<Baseclass>();
            }
            dict[dep].Add(bc);
        }
    }
}
