/*
 * Holds one hero's progress (experience, level, power-up count, resting time, spent upgrades) and
 * converts it to and from a Hashtable. from_json_data parses each field and looks up the hero's
 * Baseclass by id; the level and experience queries read that class's _levels array, so the
 * Baseclass must be set before they are called. ExecutePowerUp rolls against the shared chance
 * table and, on success, counts spent upgrades until the cost from the reward manager is reached.
 * show_heal_dialog offers to end resting for gold by queuing a heal_hero request.
 */
using UnityEngine;
using System.Collections;

public class HeroItem
{
    private enum Flags
    {
        NoSafePowerUp = 1
    }

    PInt exp;
    PInt level;
    PInt powerup;

    int hero_id;
    int rest_time; // in seconds with server time offset
    string hero_name;
    int flag;
    int m_upgradesSpent;

    Baseclass baseclass;

    public HeroItem()
    {
    }

    public int UpgradesSpent
    {
        get { return m_upgradesSpent; }
    }

    public int HeroId
    {
        get { return hero_id; }
        set { hero_id = value; }
    }

    public int Exp
    {
        get { return exp; }
        set { exp = value; }
    }

    public int Level
    {
        get { return level; }
        set { level = value; }
    }

    public int RestingTime
    {
        // rest_time is an absolute server time: with rest_time 1000 at server time 940, reading
        // gives 60 seconds left, and setting 60 stores the current server time plus 60.
        get { return rest_time - Config.scene.server_time; }
        set { rest_time = Config.scene.server_time + value; }
    }

    public Baseclass BaseClass
    {
        get { return baseclass; }
    }

    public bool CanUpgrade
    {
        // Upgrading needs the hero below max level and Exp at least the _levels entry indexed by
        // the current level.
        get { return !is_max_level() && Exp >= this.get_exp_for_level(Level); }
    }

    public int PowerUp
    {
        get { return powerup; }
        set { powerup = value; }
    }

    public string HeroShortName
    {
        get { return hero_name; }
    }

    public string HeroName
    {
        get { return LanguageManager.get_key("hero_rank") + " " + hero_name; }
    }

    public int exp_to_max_level
    {
        get
        {
            int[] levels = baseclass.get_param<int[]>("_levels");
            // Distance from current exp to the last _levels entry; negative once exp passes it.
            return levels[levels.Length - 1] - exp;
        }
    }

    public Hashtable to_json_data()
    {
        Hashtable data = new Hashtable();

        data["hero_id"] = hero_id;
        data["exp"] = exp;
        data["level"] = level;
        data["time"] = rest_time;
        data["powerup"] = powerup;
        data["flag"] = flag;

        return data;
    }

    public static HeroItem from_json_data(Hashtable data)
    {
        HeroItem hero = new HeroItem();

        hero.HeroId = int.Parse(data["hero_id"].ToString());
        hero.Exp = int.Parse(data["exp"].ToString());
        hero.Level = int.Parse(data["level"].ToString());
        hero.rest_time = int.Parse(data["time"].ToString());
        hero.PowerUp = int.Parse(data["powerup"].ToString());
        hero.hero_name = data["name"].ToString();
        hero.flag = int.Parse(data["flag"].ToString());
        // Prefixing "0" makes a missing or empty upgrades_spent parse as 0, while "3" becomes
        // "03", i.e. 3.
        hero.m_upgradesSpent = int.Parse("0" + data["upgrades_spent"]);

        hero.baseclass = ObjectsList.get_by_id(hero.hero_id);

        return hero;
    }

    public bool is_max_level()
    {
        int[] levels = baseclass.get_param<int[]>("_levels");
        // Max level is reached when Level is at least the number of _levels entries, e.g. 5
        // entries means level 5 or above.
        return Level >= levels.Length;
    }

    public int get_exp_for_level(int level)
    {
        int[] levels = baseclass.get_param<int[]>("_levels");
        // Levels past the end clamp to the last entry, so with 5 entries any level of 4 or more
        // reads index 4.
        return levels[level <= levels.Length - 1 ? level : levels.Length - 1];
    }

    public bool is_resting
    {
        get { return RestingTime > 0; }
    }

    public bool ExecutePowerUp()
    {
        if (IsSuccecfullPowerUp)
        {
            // The absolute value of the AncientHeroScroll entry in the create_<PowerUp> drop is
            // the number of successful upgrades needed for the next power-up; a null entry makes
            // the call return false even after a successful roll.
            object item = Config.reward_manager.get_drop("create_" + PowerUp, SharedConfig.hero_powerup_costs)["AncientHeroScroll"];
            if (item != null)
            {
                // With a cost of 3, the first two successes set UpgradesSpent to 1 and 2, and the
                // third resets it to 0 and raises PowerUp.
                if (UpgradesSpent + 1 >= Mathf.Abs((int)item))
                {
                    m_upgradesSpent = 0;
                    PowerUp++;
                }
                else
                {
                    m_upgradesSpent++;
                }

                return true;
            }
        }
        return false;
    }

    private bool IsSuccecfullPowerUp
    {
        get
        {
            int roll = Config.reward_manager.random_in_interval(0, 100);
            int power_up = PowerUp;
            // A PowerUp beyond the chance table uses the table's last entry.
            if (power_up >= SharedConfig.hero_powerup_chance.Length)
                power_up = SharedConfig.hero_powerup_chance.Length - 1;

            int power = SharedConfig.hero_powerup_chance[power_up];

            return roll >= 0 && roll <= power;
        }
    }

    public void show_heal_dialog()
    {
        // A heal_hero request already in the queue suppresses the dialog, so only one is queued at
        // a time.
        if (Config.request_queue.get_command_count("heal_hero") > 0)
            return;

        // The gold shown is computed when the dialog opens, but the queued amount is computed
        // again from RestingTime when OK runs, so the two can differ.
        SimpleDelegate buy_time = new SimpleDelegate(delegate()
        {
            Config.request_queue.add_queued_command("heal_hero", new Hashtable()
            { 
                { "hero_id", HeroId },
                { "gold", CostsManager.get_gold_for_seconds(RestingTime) }
            });
        });

        
               GenericBaseDialog<GoldActionDialog>.show_dialog(new Hashtable()
        {
            {"title", LanguageManager.get_key("hero_speedup_dialog_title")},
            {"text", LanguageManager.get_key("hero_speedup_dialog_description")},
            {"gold", CostsManager.get_gold_for_seconds(RestingTime)},
            {"on_ok", buy_time},
            {"on_cancel", null}
               });
    }
}
