/*
 * Decides and applies the single item drop of a battle. process_local_try_drop rolls against a
 * per-key probability, then picks a rarity tier from the PvE level's data or from the HQ level,
 * and draws a reward. process_drop_item turns the first usable reward entry into an item, merging
 * leveled scrolls into an owned one or exchanging them when the owned one is maxed. drop_item
 * records the result and spawns the visual at the stored position. The static _dropped flag blocks
 * further drops until reset_drop.
 */
using UnityEngine;
using System.Collections;

public class DropManager
{
    /// <summary>
    /// Set on each process_drop_item call and read by drop_item; booster drops skip the attack
    /// record and the visual.
    /// </summary>
    static bool is_booster;

    static Vector3 _position;
    
    static bool _dropped = false;

    static int random_level
    {
        get
        {
            // Draws one entry from the levels reward table and uses its key as the scroll level,
            // or 0 when the draw is empty.
            Hashtable table = SharedConfig.items_drop_config["levels"] as Hashtable;
            RewardData reward_data = table["reward"] as RewardData;
            Hashtable reward = Config.reward_manager.process_reward("pick", reward_data, null, 1, false);
            foreach (DictionaryEntry de in reward)
            {
                return int.Parse(de.Key.ToString());
            }
            return 0;
        }
    }

    static int rarity_level(int hq_level)
    {
        // The first threshold at or above hq_level gives the tier. With thresholds [3,6,9], HQ 5
        // falls in tier 2, and an HQ past all of them gets tier 4.
        for (int i = 0; i < SharedConfig.hq_rarity_levels.Length; i++)
        {
            if (SharedConfig.hq_rarity_levels[i] >= hq_level)
                return i + 1;
        }
        return 4;
    }

    public static void reset_drop()
    {
        _dropped = false;

        DropObjectGui dog = Config.gui_manager.GetComponentInChildren<DropObjectGui>();
        if (dog)
        {
            dog.destroy();
        }
    }

    public static System.Collections.Hashtable process_local_try_drop(System.Collections.Hashtable json, RequestData request_data)
    {
        if (_dropped)
        {
            request_data.skip();
            return null;
        }

        ScrollManager.Instance.reset_drops();

        if (request_data.data.ContainsKey("position"))
        {
            _position = (Vector3)request_data.data["position"];
        }
        // Without a position key, the previously stored position is reused for the visual.
        request_data.data.Remove("position");

        if (request_data.data.ContainsKey("key"))
        {
            string key = (string)request_data.data["key"];
            if (!SharedConfig.items_drop_config.Contains(key))
            {
                request_data.skip();
                Debug.LogWarning("Couldn't find the key: " + key + " in SharedConfig");
                return null;
            }
            float propability = float.Parse(SharedConfig.items_drop_config[key].ToString());
			// Random.Range with int bounds gives 0–99, so a probability of 30 drops on 31 of 100
			// rolls.
			float roll = UnityEngine.Random.Range(0, 100);
            if (roll > propability)
            {
                request_data.skip();
                return null;
            }
        }

        // Set before the level checks, so a request with neither level still uses up the battle's
        // drop and returns json unchanged.
        _dropped = true;

        int hq_level = !request_data.data.ContainsKey("hq_level") ? 0 : int.Parse(request_data.data["hq_level"].ToString());
        int pve_level = !request_data.data.ContainsKey("pve_level") ? 0 : int.Parse(request_data.data["pve_level"].ToString());
        if (pve_level > 0)
        {
            UserPve pve = PveManager.pve_by_id(pve_level);
            process_generic_drop(json, (int)pve.data["drop_rarity_level"], pve.data["drop_group"].ToString());
        }
        else if (hq_level > 0)
        {
            process_generic_drop(json, rarity_level(hq_level), "default");
        }
        return json;
    }

    private static void process_generic_drop(System.Collections.Hashtable json, int rarity_level, string group)
    {
        Hashtable h = SharedConfig.items_drop_config["rarity_level" + rarity_level] as Hashtable;
        RewardData ReW = h["reward"] as RewardData;
        System.Collections.Hashtable reward = Config.reward_manager.process_reward(group, ReW, json, 1f, false);
        if(Singleton<ActionsManager>.Instance.is_active("relic_abundance"))
        {
            // relic_abundance grants one redraw when the first draw is empty.
            if(reward.Count == 0)
                reward = Config.reward_manager.process_reward(group, ReW, json, 1f, false);
        }
        StatisticsManager.track_relics_droped_in_battle(reward);
        process_drop_item(reward, json);
    }

    public static void process_drop_item(System.Collections.Hashtable drop, System.Collections.Hashtable json, bool booster = false)
    {
        is_booster = booster;
        foreach (DictionaryEntry de in drop)
        {
            Baseclass bc = ObjectBase.class_baseclass_from_name((string)(de.Key.ToString()));
            bool countless = bc.get_param<bool>("_countless", false);

            // Plain items are dropped as they are, and the loop stops at the first item actually
            // dropped.
            if (!countless)
            {
                ScrollManager.Instance.add_dropped_scroll(bc);
                drop_item(json, bc.item_name);
                break;
            }
            else
            {
                int level = random_level;
                // Level 1 keeps the base class, while higher levels load the class named with the
                // Level suffix.
                if (level > 1)
                {
                    bc = ObjectBase.class_baseclass_from_name((string)de.Key.ToString() + "Level" + level);
                }
                
                // When check_drop has merged or exchanged the scroll, it returns false and the
                // loop tries the next reward entry.
                if (check_drop(json, bc))
                {
                    ScrollManager.Instance.add_dropped_scroll(bc);
                    drop_item(json, bc.item_name);
                    break;
                }
            }
        }
    }

    static bool check_drop(Hashtable json, Baseclass dropped_scroll)
    {
        foreach (UserItem item in ItemsManager.all_items())
        {
            // Only inventory items are compared, matched by a shared _static_id.
            if (!item.is_inventory) continue;

            int static_id = item.baseclass.get_param<int>("_static_id", 0);
            int dropped_static_id = dropped_scroll.get_param<int>("_static_id", 0);

            if (dropped_static_id == static_id)
            {
                int level = item.baseclass.get_param<int>("_level", 0);
                int dropped_level = dropped_scroll.get_param<int>("_level", 0);

                if (level < SharedConfig.max_scroll_level)
                {
					// An owned level 2 plus a dropped level 1 becomes Level3, capped at
					// max_scroll_level. The owned scroll is removed and the merged one added.
					int new_level = UnityEngine.Mathf.Min(level + dropped_level, SharedConfig.max_scroll_level);
                    Baseclass new_scroll = ObjectBase.class_baseclass_from_name(ObjectsList.get_by_id(dropped_static_id).item_name + "Level" + new_level);
                    ScrollManager.Instance.add_dropped_scroll(dropped_scroll);
                    ScrollManager.Instance.remove_item(item.baseclass.class_id);
                    drop_item(json, new_scroll.item_name);
                    ScrollManager.Instance.add_upgraded_scroll(new_scroll);
                } else {
                    ScrollManager.Instance.add_exchanged_scroll(dropped_scroll);
                    ScrollManager.Instance.add_dropped_scroll(dropped_scroll);
                    // At max level the scroll is exchanged for its costs' reward. drop_item is
                    // called with add_item false, so the scroll is shown and recorded but not
                    // added.
                    Hashtable reward = Config.reward_manager.process_reward("exchange", dropped_scroll.costs, json, 1f, true);
                    drop_item(json, dropped_scroll.item_name, 1, false);
                    if (reward.ContainsKey("gold"))
                    {
                        StatisticsManager.track_spice_income(dropped_scroll.item_name, "Scrolls Dissolution", (int)reward["gold"]);
                        User app_user = Config.app_user;
                        // The gold reward is tracked as scroll dissolution income and subtracted
                        // from bonus_gold.
                        app_user.bonus_gold = (PLong)((long)app_user.bonus_gold - (int)reward["gold"]);
                    }
                }
                return false;
            }
        }
        return true;
    }

    static void drop_item(Hashtable json, string item_name, int quantity = 1, bool add_item = true)
    {
        Baseclass bc = ObjectBase.class_baseclass_from_name(item_name);
        if (add_item)
        {
            // During an attack, items are held in ScrollManager's final drop list; otherwise they
            // go straight into the user's items.
            if (Config.field.mode_attacking())
            {
                ScrollManager.Instance.add_final_dropped_scroll(bc);
            } else {
                ItemsManager.add_user_item(bc.class_id, quantity);
            }
        }
        if (is_booster)
        {
            return;
        }
        
        MonoSingleton<AttackManager>.Instance.AddAttackDrop(item_name, quantity);
        
        if (!TutorialManager.tutorial_active)
        {
            GameObject dropable = ResourcesManager.GetInstatinatedPrefab("Prefubs/Drop/item_drop_default");
            DropObject obj = dropable.GetComponent<DropObject>();
            obj.init(bc, quantity);
            obj.drop_from(_position);
        }
    }

    public static bool droped
    {
        get
        {
            return _dropped;
        }
    }
}
