/*
 * Tracks how many of the base's buildings remain during an attack and turns that into a
 * destruction percentage and a 0–3 star score. It also shows shield notices at the 40% and 85%
 * tiers and ends the attack once at 100%. reset clears the counters, add_building counts each
 * building, and destroy_building and destroy_hq trigger recalc.
 */
using UnityEngine;

public class DestructionManager
{
    private static int _buildings_count = 0;
    private static int _total_buildings_count = 0;
    public static int walls = 0;

    private static bool _hq_destroyed = false;

    private static int _percents = 0;
    private static int _spawned_shield_notices = 0;
    private static bool _ended;

    public static void reset()
    {
        _buildings_count = 0;
        _total_buildings_count = 0;
        walls = 0;
        _hq_destroyed = false;
        _percents = 0;
        _ended = false;
        // Starting at 3 suppresses both shield notices for the player's own base and for PvE
        // targets.
        _spawned_shield_notices = Config.is_player_user() || Config.current_user.is_pve_user ? 3 : 0;
    }

    public static void add_building()
    {
        _buildings_count++;
        _total_buildings_count++;
    }

    public static void destroy_building()
    {
        _buildings_count--;
        recalc();
    }

    public static void destroy_hq()
    {
        _hq_destroyed = true;
        if (Config.scene.is_connected)
            recalc();
    }

    public static bool hq_destoyed
    {
        get
        {
            return _hq_destroyed;
        }
    }

    public static int percents
    {
        get
        {
            return _percents;
        }
    }

    public static void recalc()
    {
        // With no buildings counted, 1/1 is forced, so the percentage is 0 instead of a division
        // by zero.
        if (_total_buildings_count == 0)
        {
            _total_buildings_count = 1;
            _buildings_count = 1;
        }
        // Example: 20 buildings with 5 left gives 100 - 500/20 = 75.
        _percents = 100 - _buildings_count * 100 / _total_buildings_count;

        if (Config.gui_manager)
        {
            if (Config.mode == StageMode.MODE_REPLAY)
            {
                Config.gui_manager.replay_panel.destruction.refresh_destruction();
            }
            else if (!Config.is_player_user())
            {
                Config.gui_manager.attack_units_panel.destruction.refresh_destruction();
            }
        }

        bool active = Config.mode != StageMode.MODE_FRIEND_TRAINING && Config.mode != StageMode.MODE_REPLAY;

        if (active && Config.current_user.disable_shield == 0)
        {
            // The tier values stop repeats, and jumping straight past 85% shows only the longer
            // shield notice.
            if (_spawned_shield_notices < 2 && _percents >= 85)
            {
                // Shield duration is shown in whole hours, converted from seconds.
                Config.gui_manager.spawn_notice_text(LanguageManager.get_key("notice_msg_shield_activated", SharedConfig.shield_time_after_attacked[1] / 3600), Color.white);
                _spawned_shield_notices = 2;
            }
            else if (_spawned_shield_notices < 1)
            {
                if (_percents >= 40 || hq_destoyed)
                {
                    Config.gui_manager.spawn_notice_text(LanguageManager.get_key("notice_msg_shield_activated", SharedConfig.shield_time_after_attacked[0] / 3600), Color.white);
                    _spawned_shield_notices = 1;
                }
            }
        }

        if (percents == 100 && !_ended)
        {
            _ended = true;
            Config.scene.end_attack_user_delayed();
        }
    }

    public static int stars
    {
        get
        {
            // The first star needs 50% or a destroyed HQ, the second needs both, and the third
            // needs 100%. For example, 60% without the HQ gives 1 star.
            return (_percents < 50 && !hq_destoyed ? 0 : 1) + (_percents < 50 || !hq_destoyed ? 0 : 1) + (_percents < 100 ? 0 : 1);
        }
    }

    public static int destroyed_building_number
    {
        get
        {
            return _total_buildings_count - _buildings_count;
        }
    }
}
