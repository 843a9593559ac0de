/*
 * Exposes a class definition, built from a type and a data hashtable, as typed getters that each
 * read one key through get_param, some passing a second argument. Level-based stats index an array
 * stored under the key by the given level. The defence variants use a defence-specific key when
 * contains finds it and otherwise fall back to the general key. Money and gold costs pass the
 * stored costs through the reward manager. get_new_instance creates a GameObject carrying a
 * component of the stored type and numbers it from a counter shared by all instances of this
 * class.
 */
using UnityEngine;
using System.Collections;

public class Baseclass : AbstractBaseclass {

    public Baseclass(System.Type class_type, Hashtable data) : base(class_type, data) {
    }

    /// <summary>
    /// Static, so it is shared by every Baseclass: each object made by get_new_instance gets a
    /// distinct number, whichever definition created it.
    /// </summary>
    static int _id = 1;
    public int width { get { return get_param<int>("_width", 1); } }
    public int height { get { return get_param<int>("_height", 1); } }
    public int size { get { return get_param<int>("_size", 1); } }
    public int stage_length { get { return get_param<int>("_stage_length", 1); } }
    public int upgrade_id { get { return get_param<int>("_upgrade", 0); } }
    public float scale { get { return get_param<float>("_scale", 1f); } }
    public float projectile_speed { get { return get_param<float>("_projectile_speed", 25f); } }
    public bool can_to_be_defender { get { return get_param<bool>("_can_to_be_defender", true); } }
    public float object_height { get { return get_param<float>("_object_height", 5f); } }
    public string prefab_path { get { return get_param<string>("_prefab_path"); } }
    public string produce { get { return get_param<string>("_produce"); } }
    

    /// <summary>
    /// The stored value goes through LanguageManager.get_key, so callers get the result of that
    /// lookup rather than the raw value.
    /// </summary>
    public string name  { get { return LanguageManager.get_key(get_param<string>("_name")); } }
    public string description { get { return LanguageManager.get_key(get_param<string>("_description")); } }
    
    public string race { get { return get_param<string>("_race"); } }
    public string item_category { get { return get_param<string>("_item_category"); } }
    public bool is_road { get { return get_param<bool>("_is_road"); } }
    public bool is_shooter { get { return get_param<bool>("_is_shooter"); } }
    public bool move { get { return get_param<bool>("_move"); } }
    public bool fake { get { return get_param<bool>("_fake"); } }
    public bool shoppable { get { return get_param<bool>("_shoppable"); } }
    public string shop_icon { get { return get_param<string>("_shop_icon"); } }
    public float search_radius { get { return get_param<float>("_search_radius"); } }

    /// <summary>
    /// level is used directly as an array index with no bounds check, so a level outside the stored
    /// array throws IndexOutOfRangeException.
    /// </summary>
    public float get_total_damage(int level) {
        return get_param<float[]>("_damage")[level];
    }

    /// <summary>
    /// A missing "_defence_damage" makes this return the same value as get_total_damage for that
    /// level.
    /// </summary>
    public float get_total_damage_in_defence(int level) {
        if(contains("_defence_damage")) {
            return get_param<float[]>("_defence_damage")[level];
        }
        else {
            return get_param<float[]>("_damage")[level];
        }
    }

    /// <summary>
    /// Unlike the other defence getters this takes no level; it reads a single float.
    /// </summary>
    public float get_total_speed_in_defence() {
        if(contains("_defence_speed")) {
            return get_param<float>("_defence_speed");
        }
        else {
            return get_param<float>("_speed");
        }
    }

    public float get_total_armor(int level) {
        return get_param<float[]>("_armor")[level];
    }

    public float get_total_hitpoints(int level) {
        return get_param<float[]>("_hitpoints")[level];
    }

    public int get_total_rest_time(int level) {
        return get_param<int[]>("_rest_time")[level];
    }

    public float get_total_hitpoints_in_defence(int level) {
        if(contains("_defence_hitpoints")) {
            return get_param<float[]>("_defence_hitpoints")[level];
        }
        else {
            return get_param<float[]>("_hitpoints")[level];
        }
    }

    public RewardData costs { get { return get_param<RewardData>("_costs"); } }
    
    public int cost_money {
        get {
            // Costs come back as negative amounts and are negated, so a drop of -100 money gives
            // 100; with no "money" key the cost is 0. The (int) cast unboxes, so the stored value
            // must be a boxed int.
            Hashtable reward = Config.reward_manager.get_drop("create", costs, 1f);
            return reward.ContainsKey("money") ? -(int)reward["money"] : 0;
        }
    }

    public int cost_gold {
        get {
            // Each read sends a "buy_scroll" request for this class_id through the actions
            // manager. If its output has a "buy_action", the gold cost is computed for that
            // action; otherwise it uses "create".
            Hashtable output = Singleton<ActionsManager>.Instance.process_get_output(null, new RequestData("buy_scroll",
                new Hashtable() { { "item_id", class_id } }, null, null));
            string buy_action = output.ContainsKey("buy_action") ? output["buy_action"] as string : "create";
            Hashtable reward = Config.reward_manager.get_drop(buy_action, costs, 1f);
            return reward.ContainsKey("gold") ? -(int)reward["gold"] : 0;
        }
    }

    public string trail_path { get { return get_param<string>("_trail_path"); } }
    public string muzzle_path { get { return get_param<string>("_muzzle_path", null); } }

    /// <summary>
    /// These read the same keys as the level-based getters ("_damage", "_armor", "_hitpoints") but
    /// expect a single float instead of an array.
    /// </summary>
    public float damage { get { return get_param<float>("_damage"); } }
    public float armor { get { return get_param<float>("_armor"); } }
    public float hitpoints { get { return get_param<float>("_hitpoints"); } }
    public float speed { get { return get_param<float>("_speed"); } }
    public float attack_rate { get { return get_param<float>("_attack_rate"); } }
    public float attack_aoe { get { return get_param<float>("_attack_aoe"); } }
    /// <summary>
    /// Uses "_defence_attack_aoe" when present and falls back to attack_aoe otherwise.
    /// </summary>
    public float defence_attack_aoe { get {
		if(contains("_defence_attack_aoe")) {
			return get_param<float>("_defence_attack_aoe");
		}
		return attack_aoe;
	} }
    public float range { get { return get_param<float>("_range"); } }
    public float agr_radius { get { return get_param<float>("_agr_radius"); } }
    public float rotation_speed { get { return get_param<float>("_rotation_speed"); } }
    public float attack_delay { get { return get_param<float>("_attack_delay"); } }

    public float hash { get { return get_param<float>("_hash"); } }

    public float primary_damage_multiplier { get { return get_param<float>("_primary_damage_multiplier"); } }
    /// <summary>
    /// Same fallback pattern, using the primary multiplier when no defence-specific one is stored.
    /// </summary>
    public float defence_damage_multiplier { get { 
		if(contains("_defence_damage_multiplier")) {
			return get_param<float>("_defence_damage_multiplier");
		}
		return get_param<float>("_primary_damage_multiplier");
	} }

	public float safety_range {
		get { return System.Convert.ToSingle(get_param<float>("_safety_range")); }
	}

	public int capacity {
		get { return get_param<int>("_capacity", 0); }
	}

    public int output_perhour {
        get { return get_param<int>("_output_per_hour", 0); }
    }

    public string tag { get { return get_param<string>("_tag"); } }

    public int require_hg_level { get { return get_param<int>("_require_hg_level", 0); } }

    /// <summary>
    /// Follows the produce names one step at a time until reaching a class whose produce is null,
    /// and returns that class. It returns itself when produce is already null. The chain must end,
    /// or the loop never exits.
    /// </summary>
    public Baseclass max_level() {
        var next = this;
        while(next.produce != null) {
            next = ObjectBase.class_baseclass_from_name(next.produce);
        }
        return next;
    }
    public int level { get { return get_param<int>("_level", 1); } }

    public string[] quest_tags { get { 
        string[] value = get_param<string[]>("_quest_tags");
        // A missing value becomes an empty array, so callers can iterate the result without a null
        // check.
        return value == null ? new string[0]: value;
    } }

    public int stack { get { return get_param<int>("_stack", 1); } }

    /// <summary>
    /// Creates a new game object with a component of this baseclass type attached.
    /// </summary>
    /// <returns> Object component of the created game object </returns>
    public ObjectBase get_new_instance() {
        GameObject go = new GameObject();
        // The name gets the current counter value as a suffix, for example "item_7" when _id is 7.
        go.name = item_name + "_" + _id.ToString();
        // _class_type must be a component type derived from ObjectBase; otherwise the as-cast
        // yields null and the next line throws.
        var obj = go.AddComponent(_class_type) as ObjectBase;
        obj.id = _id;

        // The counter is incremented only after both the name and the id have used it, so the two
        // always carry the same number.
        _id++; 
        return obj;
    }
}
