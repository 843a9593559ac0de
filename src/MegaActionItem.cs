/*
 * Fills the child pack widgets from the event's "packs" table and passes each one the offer
 * counter, default duration and event id. refresh forwards to every child pack.
 */
using UnityEngine;
using System.Collections;

public class MegaActionItem : EventDialogBaseUI
{
    public override void on_init()
    {
        Hashtable packs = _data["packs"] as Hashtable;
        MegaActionPackUIItem[] pack_items = GetComponentsInChildren<MegaActionPackUIItem>();

        // Packs are keyed "1".."n", and child pack widgets must number at least packs.Count.
        for (int i = 0; i < packs.Count; i++)
        {
            pack_items[i].init(packs[(i + 1).ToString()] as Hashtable,
                                        RtsHash.get_int(_data, "packs_offer_counter", 0),
                                        RtsHash.get_int(_data, "default_duration", 0));
            pack_items[i].event_id = int.Parse(_data["id"].ToString());
        }

        time_left_label.text = LanguageManager.get_key("mega_action_above_timer_warning");
    }

    public override void refresh()
    {
        MegaActionPackUIItem[] pack_items = GetComponentsInChildren<MegaActionPackUIItem>();

        for (int i = 0; i < pack_items.Length; ++i)
        {
            pack_items[i].refresh();
        }
    }
}
