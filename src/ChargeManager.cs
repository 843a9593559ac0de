/*
 * Adds up the charges used per item id in a static table and turns them into comma-separated
 * "id:count" pairs; reset empties the table.
 */
using System.Collections.Generic;


public class ChargeManager
{
    static Dictionary<int, int> _used_charges = new Dictionary<int, int>();

    public static void reset()
    {
        _used_charges.Clear();
    }

    public static void use_charge(int item_id, int charges = 1)
    {
        // use_charge adds to an existing count, whereas update_charge overwrites it.
        if (_used_charges.ContainsKey(item_id))
            _used_charges[item_id] += charges;
        else
            _used_charges[item_id] = charges;
    }

    public static void update_charge(int item_id, int charges)
    {
        _used_charges[item_id] = charges;
    }

    public static string GetChargableItemsString()
    {
        string data = string.Empty;
        foreach (KeyValuePair<int, int> pair in _used_charges)
        {
            // For example, {5:2, 9:1} gives "5:2,9:1", in dictionary enumeration order.
            if (!string.IsNullOrEmpty(data)) data += ",";
            data += string.Format("{0}:{1}", pair.Key, pair.Value);
        } 
        return data;
    }
}
