/*
 * Groups walls by race, keeping one WallConstructor child object per race. Adds, removals,
 * lookups, clearing and rebuilds are forwarded to those constructors. Config.wall_manager points
 * at the enabled instance, and each enable starts with an empty race table.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class WallManager:MonoBehaviour {
    Hashtable _race_walls;
    bool _delayed_loading;

    void OnEnable() {
        Config.wall_manager = this;
        _race_walls = new Hashtable();
    }

    public void add_wall(WallBase wall,bool invalidate=false) {
        WallConstructor wc;

        // The first wall of a race creates that race's constructor and initializes it from that
        // wall.
        if (!_race_walls.ContainsKey(wall.base_class.race)) {
            GameObject new_go = new GameObject(wall.base_class.race + "_constructor");

            new_go.transform.parent = transform;

            wc = new_go.AddComponent<WallConstructor>();

            wc.init_from_object(wall);
            _race_walls[wall.base_class.race] = wc;
        }
        else {
            wc = _race_walls[wall.base_class.race] as WallConstructor;
        }

        // During delayed loading, walls are added without invalidating.
        wc.add_wall(wall,_delayed_loading ? false : invalidate);
    }

    public bool delayed_loading {
        get { return _delayed_loading; }
        set {
            // Only a change from true to false invalidates every constructor, rebuilding once what
            // was added during delayed loading.
            if (_delayed_loading&&_delayed_loading!=value)
                invalidate();

            _delayed_loading=value;
        }
    }

    public WallConstructor get_constructor_by_bc(Baseclass bc) {
        foreach (DictionaryEntry kv in _race_walls) {
            // Races are matched by the key's string form in a linear scan.
            if (kv.Key.ToString()==bc.race)
                return kv.Value as WallConstructor;
        }
        return null;
    }

    public void remove_wall(WallBase wall) {
        if (!_race_walls.ContainsKey(wall.base_class.race)) {
            return;
        }
        WallConstructor constructor = _race_walls[wall.base_class.race] as WallConstructor;
        constructor.remove_wall(wall);
    }

    public bool is_wall(int x,int y) {
        foreach (DictionaryEntry kv in _race_walls) {
            if ((kv.Value as WallConstructor).is_wall(x,y))
                return true;
        }
        return false;
    }

    public void clear() {
        foreach (DictionaryEntry kv in _race_walls) {
            (kv.Value as WallConstructor).clear();
        }
    }

    public void invalidate() {
        foreach (DictionaryEntry kv in _race_walls) {
            (kv.Value as WallConstructor).invalidate();
        }
    }
}
