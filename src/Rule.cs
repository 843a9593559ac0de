/*
 * Keeps in-memory indexes of game objects grouped by a string key, so lookups need no scan over
 * all objects. FieldCacheManager holds a static registry of named ObjectCache instances; the
 * static constructor registers one TagCache under "tag". add_to_caches and remove_from_caches must
 * be called as objects appear and disappear to keep every registered cache in step.
 * check_highest_level_factory reads the tag cache to decide whether a barraks or factory outranks
 * every cached one with its tag.
 */
using System.Collections.Generic;

public class FieldCacheManager
{
    public static string TAG_CACHE = "tag";

    private static Dictionary<string, ObjectCache> _caches = new Dictionary<string, ObjectCache>();

    static FieldCacheManager()
    {
        _caches[TAG_CACHE] = new TagCache();
    }

    public static void add_to_caches(ObjectBase obj)
    {
        foreach (KeyValuePair<string, ObjectCache> pair in _caches)
        {
            pair.Value.add(obj);
        }
    }

    public static void remove_from_caches(ObjectBase obj)
    {
        foreach (KeyValuePair<string, ObjectCache> pair in _caches)
        {
            pair.Value.remove(obj);
        }
    }

    /// <summary>
    /// Returns true only for tag "barraks" or "factory" when no cached object with that tag has
    /// level &gt;= the given level. For example, level 3 with cached levels 1 and 2 gives true,
    /// while a cached level 3 gives false. Any other tag gives false.
    /// </summary>
    public static bool check_highest_level_factory(Baseclass base_class)
    {
        int level = base_class.level;
        string source_tag = base_class.tag;

        // only special buildingy for now
        if (source_tag == "barraks" ||
            source_tag == "factory")
        {
            // A null list means no object with this tag is cached, which counts as highest.
            List<ObjectBase> cached = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, source_tag);
            if (cached != null)
            {
                foreach (ObjectBase obj in cached)
                {
                    if (obj.base_class.level >= level)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the cache's live list rather than a copy. Gives null when the cache name or the key
    /// is unknown.
    /// </summary>
    public static List<ObjectBase> get_from_cache(string cache, string key)
    {
        if (!_caches.ContainsKey(cache))
            return null;

        return _caches[cache].get(key);
    }

    /// <summary>
    /// Builds a new list from the lists of each non-empty value, skipping unknown keys; repeated
    /// values add their objects twice. A call with a single key binds to the overload above
    /// instead, which returns null for a missing key.
    /// </summary>
    public static List<ObjectBase> get_from_cache(string cache, params string[] values)
    {
        if (!_caches.ContainsKey(cache))
            return null;

        List<ObjectBase> answer = new List<ObjectBase>();
        foreach (string v in values)
        {
            if (!string.IsNullOrEmpty(v))
            {
                List<ObjectBase> l = _caches[cache].get(v);
                if (l != null)
                    answer.AddRange(l);
            }
        }
        return answer;
    }

    /// <summary>
    /// An unknown cache name is ignored without error.
    /// </summary>
    public static void add_to_cache(string cache, ObjectBase obj)
    {
        if (!_caches.ContainsKey(cache))
            return;

        _caches[cache].add(obj);
    }

    /// <summary>
    /// Unlike the other lookups, an unknown cache name throws KeyNotFoundException here.
    /// </summary>
    public static int count(string cache, string key)
    {
        return _caches[cache].count(key);
    }

    /// <summary>
    /// Empties each cache but keeps the registered caches themselves.
    /// </summary>
    public static void clear()
    {
        foreach (KeyValuePair<string, ObjectCache> pair in _caches)
        {
            pair.Value.clear();
        }
    }
}

public class ObjectCache
{
    /// <summary>
    /// Lists stay in the dictionary even after remove empties them, so get can return an empty list
    /// rather than null.
    /// </summary>
    private Dictionary<string, List<ObjectBase>> _data;

    public ObjectCache()
    {
        clear();
    }

    /// <summary>
    /// Adding the same object twice stores it twice under its key.
    /// </summary>
    public void add(ObjectBase obj)
    {
        string key = get_key(obj);
        List<ObjectBase> data;
        if (_data.ContainsKey(key))
        {
            data = _data[key];
        }
        else
        {
            data = new List<ObjectBase>();
            _data[key] = data;
        }
        data.Add(obj);
    }

    /// <summary>
    /// The key is computed at removal time; if it changed since add, the object stays under its old
    /// key. List.Remove drops only the first occurrence.
    /// </summary>
    public void remove(ObjectBase obj)
    {
        string key = get_key(obj);
        if (_data.ContainsKey(key))
        {
            _data[key].Remove(obj);
        }
    }

    public int count(ObjectBase obj)
    {
        string key = get_key(obj);
        if (_data.ContainsKey(key))
        {
            return _data[key].Count;
        }
        return 0;
    }

    public int count(string key)
    {
        if (_data.ContainsKey(key))
        {
            return _data[key].Count;
        }
        return 0;
    }

    public List<ObjectBase> get(string key)
    {
        if (_data.ContainsKey(key))
        {
            return _data[key];
        }
        return null;
    }

    /// <summary>
    /// Subclasses override this to index by something other than item_name.
    /// </summary>
    protected virtual string get_key(ObjectBase obj)
    {
        return obj.base_class.item_name;
    }

    /// <summary>
    /// Replaces the dictionary instead of emptying it, so lists handed out earlier by get stop
    /// being updated.
    /// </summary>
    public void clear()
    {
        _data = new Dictionary<string, List<ObjectBase>>();
    }
}
