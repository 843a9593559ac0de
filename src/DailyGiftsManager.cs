/*
 * Keeps a remaining count per gift id, loaded from server data, and lets callers query it, spend
 * it and check whether any gift is left. Spending only decrements the in-memory count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyGiftsManager : Singleton<DailyGiftsManager>
{
    Dictionary<int, int> gifts_number_by_id = new Dictionary<int, int>();

    public void reset()
    {
        gifts_number_by_id.Clear();
    }

    public void load_data(ArrayList data)
    {
        // Replaces all counts, and a repeated gift_id keeps its last entry.
        gifts_number_by_id.Clear();
        foreach(Hashtable gift in data)
        {
            int gift_id = int.Parse(gift["gift_id"].ToString()); 
            int gift_number = int.Parse(gift["number"].ToString()); 
            gifts_number_by_id[gift_id] = gift_number;
        }
    }

    public int get_gift_number(int gift_id)
    {
        if (gifts_number_by_id.ContainsKey(gift_id))
            return gifts_number_by_id[gift_id];

        return 0;
    }

    public bool use_gift(int gift_id)
    {
        // Unknown ids and zero counts return false and change nothing, so a count is only ever
        // decremented from a positive value.
        if (gifts_number_by_id.ContainsKey(gift_id) && gifts_number_by_id[gift_id] > 0)
        {
            gifts_number_by_id[gift_id] -= 1;
            return true;
        }

        return false;
    }

    public bool is_any_gift_avaliable()
    {
        foreach (KeyValuePair<int, int> kv in gifts_number_by_id)
        {
            if (kv.Value > 0)
                return true;
        }
        return false;
    }
}
