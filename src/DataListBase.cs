/*
 * Keeps a static registry of PT definitions by class_id and by item_name; each combination of CT
 * and PT gets its own pair of dictionaries. add writes both maps and replaces any entry already
 * stored under the same id or name. Lookups return null when nothing matches, and get_by_name also
 * logs a warning in development builds.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataListBase<CT, PT> where CT : class where PT : AbstractBaseclass {
    public static Dictionary<int, PT> id_to_baseclass = new Dictionary<int, PT>();
	public static Dictionary<string, PT> name_to_baseclass = new Dictionary<string, PT>();

	public static PT get_by_id(int id) {
		if(id_to_baseclass.ContainsKey(id)) {
            return id_to_baseclass[id];
		}

		return null;
	}

	public static PT get_by_name(string name) {
		if(name_to_baseclass.ContainsKey(name)) {
			return name_to_baseclass[name];
		}

		if(Config.is_dev) {
			Debug.LogWarning("No class fount for " + name);
		}

		return null;
	}
	public static void add(PT bc) {
        id_to_baseclass[bc.class_id] = bc;
		name_to_baseclass[bc.item_name] = bc;
	}
}
