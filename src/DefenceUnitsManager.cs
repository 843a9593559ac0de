/*
 * Keeps the defending units on the field in step with a comma-separated string of class_id:x:y
 * tokens. update_defence_units reconciles that string against the live list. check_positions moves
 * units that overlap field objects and writes the corrected string back. defence_string rebuilds
 * the string from surviving units. total_size and defence_count are recomputed on each reconcile,
 * and start_deploy supplies the snapshot that save_defence sends next to the current layout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DefenceUnitsManager
{
    /// <summary>
    /// Each entry pairs a spawned unit with the token that produced it; the token is the identity
    /// used for matching.
    /// </summary>
    private static List<DefenceUnitData> _units = new List<DefenceUnitData>();
    /// <summary>
    /// Last string applied; passing the identical string again makes update a no-op.
    /// </summary>
    private static string _current_units = null;

    private static Dictionary<Baseclass, int> _counted_units = new Dictionary<Baseclass, int>();
    public static int total_size = 0;
    public static int defence_count = 0;

    public static void update_defence_units(string data)
    {
        if (data == _current_units) return;
        
        total_size = 0;
        defence_count = 0;
        int capacity = 0;
        
        foreach (DefenceUnitData dud in _units)
        {
            // Mark-and-sweep: every unit is marked for removal until a token claims it.
            dud.do_remove = true;
        }

        if (!string.IsNullOrEmpty(data))
        {
            string[] tokens = data.Split(new char[] { ',' });
            foreach (string token in tokens)
            {
                bool unit_exists = false;
                foreach (DefenceUnitData dud in _units)
                {
                    // Requiring do_remove lets each existing unit satisfy only one token, so two
                    // identical tokens need two units.
                    if (dud.key == token && dud.do_remove)
                    {
                        capacity += dud.unit.base_class.size;
                        dud.do_remove = false;
                        unit_exists = true;
                        break;
                    }
                }

                if (unit_exists) continue;

                string[] unit_data = token.Split(new char[] { ':' });
                int class_id = int.Parse(unit_data[0]);
                int x = int.Parse(unit_data[1]);
                int y = int.Parse(unit_data[2]);

                Baseclass bc = ObjectsList.get_by_id(class_id);
                // A new unit that would exceed the protectors capacity is skipped. Because
                // _current_units still records the full string, the same string will not retry it.
                if (capacity + bc.size > UnitsCapacityManager.get_total_units_protectors_capacity()) 
                {
                    continue;
                }

                UnitBase u = bc.get_new_instance() as UnitBase;
                u.player = 1;
                // Grid coordinates are scaled by 0.2 into world position: token 5:10:20 places the
                // unit at (2, 4).
                u.set_position(x * (0.2f), y * (0.2f));

                capacity += bc.size;
                if (Config.is_player_user())
                    u.gameObject.AddComponent<UnitIdleAnimation>();
                Config.field.add_object(u, AddObjectDlag.CHECH_PLAY_ZONE);
                ParentManager.set_objects_parent(u.object_transform);
                _units.Add(new DefenceUnitData(u, token));
            }
        }

        // Sweep: destroy unclaimed units and total the survivors. The i-- compensates for the
        // removal so the next entry is not skipped.
        for (int i = 0; i < _units.Count; i++)
        {
            DefenceUnitData dud = _units[i];
            if (dud.do_remove)
            {
                Config.field.remove_object(dud.unit);
                // The Unity object may already be gone, so only live units are deactivated and
                // destroyed.
                if (dud.unit)
                {
                    dud.unit.deactivate();
                    GameObject.Destroy(dud.unit.gameObject);
                }
                _units.Remove(dud);
                i--;
                continue;
            }
            total_size += dud.unit.base_class.size;
            defence_count++;
        }

        _current_units = data;
    }

    public static void clear()
    {
        total_size = 0;
        defence_count = 0;
        foreach (DefenceUnitData dud in _units)
        {
            if (dud.unit)
            {
                GameObject.Destroy(dud.unit.gameObject);
            }
        }
        // With _units also emptied, a later update with an empty string returns early and is
        // already consistent.
        _current_units = string.Empty;
        
        _units.Clear();
    }

    public static Dictionary<Baseclass,int> defence_units() {
        // One shared dictionary is cleared and refilled per call, so a result returned earlier
        // changes on the next call.
        _counted_units.Clear();
        Baseclass bc;
        foreach (DefenceUnitData dud in _units)
        {
            bc = dud.unit.base_class;
            if (_counted_units.ContainsKey(bc))
            {
                _counted_units[bc]++;
            }
            else {
                _counted_units.Add(bc,1);
            }
        }
        return _counted_units;
    }

    public static void check_positions()
    {
        bool changed = false;
        List<string> new_data = new List<string>();
        foreach (DefenceUnitData dud in _units)
        {
            if (dud.unit == null) continue;
            ObjectBase o = Config.field.get_object_at(dud.unit.x, dud.unit.y, false);
            // A unit counts as misplaced when an object occupies its cell and that object's bounds
            // contain the unit's world position.
            if (o != null && o.bounds.Contains(dud.unit.object_transform.position))
            {
                Debug.Log("WRONG POSITION " + dud.unit, dud.unit);
                Vector3 nearest_empty_point = Config.field.get_nearest_empty_point(dud.unit.object_transform.position);
                UnitBase u = dud.unit as UnitBase;
                u.go_to_without_pathfinding(nearest_empty_point);
                if (u.ai is UnitAI)
                    (u.ai as UnitAI).set_start_position(nearest_empty_point);
                
                // AI is switched off only when viewing one's own base outside the tutorial.
                if (Config.app_user.user_id == Config.current_user.user_id && !TutorialManager.tutorial_active)
                    (dud.unit as UnitBase).ai_off();

                int x = Mathf.RoundToInt(nearest_empty_point.x);
                int z = Mathf.RoundToInt(nearest_empty_point.z);
                dud.unit.x = x / Config.CELL_SIZE;
                dud.unit.y = z / Config.CELL_SIZE;
                // The key is rebuilt from the rounded x and z of the new point, so the written
                // string reflects the move.
                dud.key = dud.unit.base_class.class_id + ":" + x + ":" + z;
                changed = true;
                new_data.Add(dud.key);
            } else {
                new_data.Add(dud.key);
            }
        }
        // Only the player's own layout is written back, and the server save is queued in every
        // mode except deploy.
        if (changed && Config.is_player_user())
        {
            _current_units = string.Join(",", new_data.ToArray());
            Config.app_user.defence_units = _current_units;
            if (Config.mode != StageMode.MODE_DEPLOY)
            {
                Config.request_queue.add_queued_command("save_defence", new Hashtable { { "units", _current_units }, { "defence_data", _current_units } }, null, null);

            }
        }
    }

    public static string defence_string
    {
        get
        {
            List<string> units_array = new List<string>();
            foreach (DefenceUnitData dud in _units)
            {
                if (dud.unit)
                {
                    units_array.Add(dud.key);
                }
            }
            return string.Join(",", units_array.ToArray());
        }
    }

    private static string _deploy_defence_string;
    
    public static void start_deploy()
    {
        _deploy_defence_string = defence_string;
    }

    public static void save_defence()
    {
        Config.request_queue.add_queued_command("save_defence", new Hashtable { { "units", defence_string }, { "defence_data", _deploy_defence_string } }, null, null);
    }
}
