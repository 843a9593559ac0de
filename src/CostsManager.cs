/*
 * Prices timers in gold by piecewise-linear interpolation over paired threshold arrays
 * (time_ranges with time_gold_ranges, SharedConfig's by default), and inverts that mapping to get
 * seconds for gold. Building and unit wrappers first grant free upgrades below HQ level 4. The
 * temp_instability action halves any interpolated price. Smaller helpers convert money to gold by
 * HQ level and derive experience from seconds and PvP stars.
 */
using UnityEngine;

public class CostsManager {
    public static int get_gold_for_seconds_bld(float seconds)
    {
        // Free only below HQ level 4, for timers of at most 300 seconds, and only with the shared
        // flag on; 301 seconds already costs gold.
        if (Config.app_user.hq_level < 4 && seconds <= 300 && SharedConfig.free_upgrade_enabled)
            return 0;

        return CostsManager.get_gold_for_seconds(seconds);
    }

    public static int get_gold_for_seconds_bld(float seconds, int[] time_ranges, int[] time_gold_ranges)
    {
        if (Config.app_user.hq_level < 4 && seconds <= 300 && SharedConfig.free_upgrade_enabled)
            return 0;

        return CostsManager.get_gold_for_seconds(Mathf.CeilToInt(seconds), time_ranges, time_gold_ranges);
    }

    public static int get_gold_for_seconds_units(float seconds)
    {
        // Units skip the 300-second limit that buildings have.
        if (Config.app_user.hq_level < 4 && SharedConfig.free_upgrade_enabled)
            return 0;

        return get_gold_for_seconds(seconds);
    }

    public static int get_gold_for_seconds(float seconds)
    {
        return get_gold_for_seconds(Mathf.CeilToInt(seconds));
    }

    public static int get_seconds_for_gold(int gold)
    {
        return get_seconds_for_gold(gold, SharedConfig.time_ranges, SharedConfig.time_gold_ranges);
    }

    public static int get_seconds_for_gold(int gold, int[] time_ranges, int[] time_gold_ranges)
    {
        // Gold at or above the top threshold extrapolates along the last segment, while gold below
        // the first threshold leaves id at -1.
        int id = time_gold_ranges.Length - 2;
        for (int i = 0; i < time_gold_ranges.Length; i++)
        {
            if (time_gold_ranges[i] > gold)
            {
                id = i - 1;
                break;
            }
        }

        if (id == -1)
            return time_ranges[0];

        float coeff = (float)(time_ranges[id + 1] - time_ranges[id]) / (time_gold_ranges[id + 1] - time_gold_ranges[id]);
        // Example with time_ranges [60,3600] and gold [1,20]: gold 10 gives coeff 3540/19 ≈ 186.3,
        // and round(10*186.3 + 59) = 1922 seconds.
        int seconds = Mathf.RoundToInt((gold + 1 - time_gold_ranges[id]) * coeff + time_ranges[id] - 1);

        return seconds;
    }

    public static int get_gold_for_seconds(int seconds)
    {
        return get_gold_for_seconds(seconds, SharedConfig.time_ranges, SharedConfig.time_gold_ranges);
    }

    public static int get_gold_for_seconds(int seconds, int[] time_ranges, int[] time_gold_ranges)
    {
        int gold = 0;
        if (seconds <= 0) return 0;

        if (seconds <= time_ranges[0])
        {
            return time_gold_ranges[0];
        }

        for (int i = 1; i < time_ranges.Length; i++)
        {
            if (seconds <= time_ranges[i] || i == time_ranges.Length - 1)
            {
                // Integer math truncates seconds-per-gold first, and the last segment extrapolates
                // past the top threshold. With the same tables, 1800 seconds gives 1740/186 = 9,
                // plus 1 = 10 gold.
                gold = (seconds - time_ranges[i - 1]) / ((time_ranges[i] - time_ranges[i - 1]) / (time_gold_ranges[i] - time_gold_ranges[i - 1])) + time_gold_ranges[i - 1];
                break;
            }
        }

        return Singleton<ActionsManager>.Instance.is_active("temp_instability") ? Mathf.FloorToInt(gold / 2f) : Mathf.FloorToInt(gold);
    }

    public static int get_gold_for_money(float money)
    {
        int hq_level = Mathf.Clamp(Config.app_user.hq_level - 1, 0, SharedConfig.gold_to_money.Length - 1);
        return Mathf.CeilToInt(money / SharedConfig.gold_to_money[hq_level]);
    }

    public static int get_exp_for_seconds(int seconds)
    {
        return Mathf.FloorToInt(Mathf.Pow(seconds, 0.5f));
    }

    public static int get_hero_exp_for_pvp(int hq_level, int stars)
    {
        // Example: hq_level 6, a draw of 3 and 3 stars gives ceil(3 + 3) = 6 before the heroweek
        // and premium scaling.
        int exp = Mathf.CeilToInt(hq_level * 0.5f + Config.reward_manager.get_random_in_interval(1, hq_level) * stars / 3f);
        if (Singleton<ActionsManager>.Instance.is_active("heroweek"))
            exp *= 2;

        return Mathf.CeilToInt(exp * Singleton<PremiumAccountManager>.Instance.hero_exp_multiplier);
    }
}
