/// <summary>
/// Keeps a static map from an item's static id to the server time at which its cooldown ends. It is
/// filled from server JSON or by add_value. A local handler applies a paid cooldown removal to the
/// response JSON before the server confirms it. The countdown helpers turn a stored end time into
/// seconds left, relative to Config.scene.server_time.
/// </summary>
public class ItemsCooldownManager
{
    private static System.Collections.Generic.Dictionary<int, int> items = new System.Collections.Generic.Dictionary<int, int>();

    public static void from_json(System.Collections.Hashtable json)
    {
        // Cleared first, so a null payload leaves no cooldowns at all.
        items.Clear();
        if (json == null)
        {
            return;
        }
        foreach (System.Collections.DictionaryEntry entry in json)
        {
            System.Collections.Hashtable item_data = entry.Value as System.Collections.Hashtable;
            int item_id = int.Parse(item_data["item_id"].ToString());
            int end_time = int.Parse(item_data["end_time"].ToString());
            // A repeated item_id keeps the last entry seen.
            items[item_id] = end_time;
        }
    }

    public static int get_value(int id)
    {
        // Zero means no cooldown is recorded.
        return (!items.ContainsKey(id) ? 0 : items[id]);
    }

    public static System.Collections.Hashtable process_local_remove_scroll_cooldown(System.Collections.Hashtable json, RequestData request_data)
    {
        if (!request_data.data.Contains("item_id"))
        {
            request_data.skip();
            return null;
        }
        int id = (int) request_data.data["item_id"];
        UserItem item = ItemsManager.by_id(id);
        if (item == null)
        {
            // An unowned item gets a temporary UserItem, only to read its class parameters.
            item = new UserItem(id, 1);
        }
        int static_id = item.baseclass.get_param<int>("_static_id", 0);
        if (items.ContainsKey(static_id))
        {
            float recharge_cost = Singleton<ScrollManager>.Instance.recharge_amount(item.baseclass);
            // Without a "gold" amount, the whole cooldown is bought at recharge_cost.
            // Affordability is checked against Config.app_user.gold, but the deduction is written
            // into the response JSON.
            if (!request_data.data.ContainsKey("gold"))
            {
                if ((int) Config.app_user.gold < recharge_cost)
                {
                    request_data.skip();
                    return null;
                }
                (json["user"] as System.Collections.Hashtable)["gold"] = (int) (json["user"] as System.Collections.Hashtable)["gold"] - recharge_cost;
                items.Remove(static_id);
                return json;
            }
            int gold = (int) request_data.data["gold"];
            if ((int) Config.app_user.gold < gold)
            {
                request_data.skip();
                return null;
            }
            float countdown = item.baseclass.get_param<float>("_countdown", 0f);
            // Paying part of the price removes a proportional share of the countdown, rounded up.
            // For example, countdown 600, recharge_cost 30 and gold 10 give ceil(6000 / 30) = 200
            // seconds off the end time.
            int reduce_time = UnityEngine.Mathf.CeilToInt((countdown * gold) / ((float) recharge_cost));
            items[static_id] -= reduce_time;
            (json["user"] as System.Collections.Hashtable)["gold"] = (int) (json["user"] as System.Collections.Hashtable)["gold"] - gold;
        }
        // Items with no recorded cooldown get the JSON back unchanged.
        return json;
    }

    public static void add_value(int id, float cooldown)
    {
        // The fractional part of the cooldown is truncated: 90.7 becomes 90 seconds after the
        // current server time.
        items[id] = Config.scene.server_time + ((int) cooldown);
    }

    public static int countdown_time_left(int scroll_countdown)
    {
        if (scroll_countdown > 0)
        {
            // An end time of 1000 at server time 940 leaves 60. Once the end time has passed, the
            // result is negative.
            return (scroll_countdown - Config.scene.server_time);
        }
        return 0;
    }

    public static int countdown_time_left(object id)
    {
        // The argument is unboxed directly as an int.
        return countdown_time_left(get_value((int) id));
    }
}
