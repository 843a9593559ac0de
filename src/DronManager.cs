/*
 * Keeps a static list of drone instances topped up to a count set by HQ level. Each drone is
 * created from one fixed class id, parented under the shared objects root, loaded and initialised.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DronManager
{

    public DronManager()
    {
    }

    private static List<DronBase> _drons = new List<DronBase>();

    public static void AddDrons(Boolean is_clear_needed) {
        if (is_clear_needed)  _drons.Clear();

        CreateDrons();
    }

    private static void CreateDrons() {
        // Clamped to 4–10, so level 2 yields 4 drones and level 12 yields 10.
        double count_drons = Mathf.Clamp(LimitationManager.current_hg_level, 4, 10); 

        for (int count = _drons.Count; count < count_drons; count++)
        {
            _drons.Add(CreateDron());
        }
    }

    private static DronBase CreateDron() {
        DronBase new_base = null;
        Baseclass bc = ObjectsList.get_by_id(1031);
        new_base = (DronBase)bc.get_new_instance();
        ParentManager.set_objects_parent(new_base.transform);
        new_base.load_prefab();
        new_base.init();

        return new_base;
    }
}
