/*
 * Builds and keeps the render geometry for every placed wall: one flat shadow mesh plus batches of
 * combined wall meshes. Callers register walls through add_wall and remove_wall, which keep a
 * WallPlane per wall and a per-cell count. Both only raise the invalid flag, and LateUpdate
 * rebuilds everything at most once per frame. init_from_object must run first, because it creates
 * the collections and loads the prefab meshes and material that rebuilding depends on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class WallConstructor : MonoBehaviour{

    /// <summary>
    /// Each wall adds up to three combine instances (centre plus two segments), so a batch holds at
    /// most 480 instances.
    /// </summary>
    private const int WALLS_PER_MESH = 160;
    private Hashtable _walls;
    /// <summary>
    /// Counts walls per cell, keyed by x * HardConfig.field_width + y. With a width of 40, cell (2,
    /// 3) becomes key 83.
    /// </summary>
    private Dictionary<int, int> _walls_by_coords;

    [HideInInspector]
    public bool invalid = false;

    private List<MeshFilter> _mesh_filters;
    private Mesh _shadow_mesh;
    private MeshFilter _shadow_mesh_filter;
    private Transform _wall_prefab;
    private WallSettings _settings;

    private Material _cur_material;

    private Mesh[] _center_levels;
    private Mesh[] _segment_levels;

    public void init_from_object(ObjectBase obj)
    {
        _walls = new Hashtable();
        _walls_by_coords = new Dictionary<int, int>();
        _shadow_mesh = new Mesh();
        _mesh_filters = new List<MeshFilter>();

        // Every child created later, including the shadow and the combined meshes, inherits this
        // vertical stretch.
        this.transform.localScale = new Vector3(1, 1.5f, 1);
        _wall_prefab = (ResourcesManager.GetPrefab(obj.base_class.prefab_path) as GameObject).transform;

        init_after_load();
    }

    private void init_after_load()
    {
        _settings = _wall_prefab.GetComponent<WallSettings>();
        // Levels are cached as indices 0 to 9, so only wall levels 1 to 10 map to a mesh.
        _center_levels = new Mesh[10];
        _segment_levels = new Mesh[10];
        
        for (int i = 0; i < 10; i++)
        {
            _center_levels[i] = _settings.get_level_center_mesh(i);
            _segment_levels[i] = _settings.get_level_segment_mesh(i);
        }

        // Until the prefab reports its load, new batches get the loading material;
        // on_material_load swaps it afterwards.
        _cur_material = BundlesManager.loading_material;
        Prefab pref = _wall_prefab.GetComponent<Prefab>() as Prefab;
        pref.on_load += new SimpleDelegate(on_material_load);
        pref.force_load_all();
        
        init_shadow_object();
        
        // Schedules the first rebuild for the next LateUpdate.
        invalid = true;
    }
    
    private void on_material_load()
    {
        Prefab pref = _wall_prefab.GetComponent<Prefab>() as Prefab;

        // Removal works because delegates to the same method on the same target compare equal.
        pref.on_load -= new SimpleDelegate(on_material_load);

        _cur_material = pref.main_material;
        // Batches created after this point pick up _cur_material directly when they are made.
        for (int i = 0; i < _mesh_filters.Count; i++)
            if (_mesh_filters[i] != null)
                _mesh_filters[i].renderer.sharedMaterial = _cur_material;
    }

    private void init_shadow_object()
    {
        GameObject obj = new GameObject("shadow");
        obj.transform.parent = this.transform;
        _shadow_mesh_filter = obj.AddComponent<MeshFilter>();
        _shadow_mesh_filter.sharedMesh = _shadow_mesh;

        MeshRenderer rend = obj.AddComponent<MeshRenderer>();
        rend.sharedMaterial = _settings.shadow_atlas;
    }

    public void add_wall(WallBase wall, bool invalidate = true)
    {
        WallPlane plane = new WallPlane();
        plane.create_at(wall.x, wall.y);
        // Levels start at 1 while the cached mesh arrays start at 0, so this frame indexes them
        // directly.
        plane.frame = wall.base_class.level - 1;
        _walls[wall] = plane;

        int index = wall.x * HardConfig.field_width + wall.y;
        if (_walls_by_coords.ContainsKey(index))
            _walls_by_coords[index]++;
        else
            _walls_by_coords[index] = 1;

        // Passing false also clears a rebuild flag that is already set, which lets bulk loads
        // defer the rebuild to a final invalidate call.
        this.invalid = invalidate;
    }

    public void invalidate()
    {
        this.invalid = true;
    }

    public Mesh[] wall_preview(int level)
    {
        // Converts the 1-based level to an array index, so level 1 returns the meshes at index 0.
        --level;
        return new Mesh[] { _center_levels[level], _segment_levels[level] };
    }

    public void remove_wall(WallBase wall)
    {
        _walls.Remove(wall);

        int index = wall.x * HardConfig.field_width + wall.y;
        // The count never drops below zero, and the key stays in the map at zero, which is_wall
        // treats as empty.
        if (_walls_by_coords.ContainsKey(index) && _walls_by_coords[index] > 0)
            _walls_by_coords[index]--;

        this.invalid = true;
    }

    public void clear()
    {
        _walls.Clear();
        _walls_by_coords.Clear();
        this.invalid = true;
    }


    public bool is_wall(int x, int y)
    {
        int index = x * HardConfig.field_width + y;
        return (_walls_by_coords.ContainsKey(index) && _walls_by_coords[index] > 0);
    }

    public void LateUpdate()
    {
        if (invalid)
        {

            rebuild_mesh();
            invalid = false;
        }
    }

    private void rebuild_mesh()
    {
        // Unity's overloaded bool check also catches a prefab that was never set or has been
        // destroyed.
        if (!_wall_prefab)
            return;

        _shadow_mesh.Clear();

        List<int> tri = new List<int>();
        List<Vector3> vert = new List<Vector3>();
        List<Vector2> uv = new List<Vector2>();

        int shadow_offset = 0;
        
        foreach (DictionaryEntry dic in _walls)
        {
            WallPlane plane = (WallPlane)dic.Value;

            // The shadow mesh uses one quad-like plane per wall with its own UVs, independent of
            // the level meshes.
            plane.make_uv();

            vert.AddRange(plane.vertices);
            uv.AddRange(plane.uv);
            // Each plane's triangle indices are shifted by the vertices already collected. If the
            // first plane has 4 vertices, the second plane's index 0 becomes 4.
            foreach (int a in plane.tri)
                tri.Add(a + shadow_offset);

            shadow_offset = vert.Count;
        }

        _shadow_mesh.vertices = vert.ToArray();
        _shadow_mesh.triangles = tri.ToArray();
        _shadow_mesh.uv = uv.ToArray();
        _shadow_mesh.RecalculateNormals();
        _shadow_mesh.RecalculateBounds();
        _shadow_mesh.Optimize();

        List<List<CombineInstance>> combines = new List<List<CombineInstance>>();

        int current_mesh = 0;
        int it = 0;


        foreach (DictionaryEntry dic in _walls)
        {
            WallPlane pl = (WallPlane)dic.Value;

            if (combines.Count == current_mesh)
                combines.Add(new List<CombineInstance>());

            Vector3 cell_pos = new Vector3(pl.x * Config.CELL_SIZE + Config.CELL_SIZE * 0.5f, 0.0f, pl.y * Config.CELL_SIZE + Config.CELL_SIZE * 0.5f);

            // The neighbour lookup goes through Config.wall_manager rather than this instance,
            // checking the cells at y - 1 and x + 1. A segment is drawn toward each occupied one,
            // so every shared edge is produced by only one of its two cells.
            int is_x = Config.wall_manager.is_wall(pl.x, pl.y - 1) ? 1 : 0;
            int is_y = Config.wall_manager.is_wall(pl.x + 1, pl.y) ? 1 : 0;

            if (is_y == 1)
            {
                // The prefab's transform serves only as a scratch to produce each instance's
                // localToWorldMatrix.
                _wall_prefab.position = cell_pos + new Vector3((float)Config.CELL_SIZE / 2, 0, 0);
                _wall_prefab.localRotation = Quaternion.Euler(0, 180, 0);

                CombineInstance instance = new CombineInstance();
                instance.mesh = _segment_levels[pl.frame];
                instance.transform = _wall_prefab.localToWorldMatrix;
                combines[current_mesh].Add(instance);
            }
            if (is_x == 1)
            {
                _wall_prefab.position = cell_pos + new Vector3(0, 0, -(float)Config.CELL_SIZE / 2);
                _wall_prefab.localRotation = Quaternion.Euler(0, -90, 0);

                CombineInstance instance = new CombineInstance();
                instance.mesh = _segment_levels[pl.frame];
                instance.transform = _wall_prefab.localToWorldMatrix;
                combines[current_mesh].Add(instance);
            }

            _wall_prefab.position = cell_pos;
            CombineInstance instance1 = new CombineInstance();
            instance1.mesh = _center_levels[pl.frame];
            instance1.transform = _wall_prefab.localToWorldMatrix;
            combines[current_mesh].Add(instance1);

            it++;
            // Starts a new batch after 160 walls. For 350 walls the groups hold 160, 160 and 30
            // walls, giving three mesh filters.
            if (it >= WALLS_PER_MESH)
            {
                it = 0;
                current_mesh++;
            }
        }

        // Existing filters are emptied first, so filters beyond the current batch count stay empty
        // instead of showing stale walls.
        for (int i = 0; i < _mesh_filters.Count; i++)
            _mesh_filters[i].sharedMesh.Clear();
        for (int i = 0; i < combines.Count; i++)
        {
            // Filters are only ever added, never destroyed, and are reused on later rebuilds.
            if (_mesh_filters.Count <= i)
            {
                GameObject obj = new GameObject();
                MeshRenderer rend = obj.AddComponent<MeshRenderer>();
                rend.receiveShadows = false;
                rend.sharedMaterial = _cur_material;
                _mesh_filters.Add(obj.AddComponent<MeshFilter>());
                _mesh_filters[i].sharedMesh = new Mesh();
                obj.transform.parent = this.transform;
            }
            _mesh_filters[i].sharedMesh.CombineMeshes(combines[i].ToArray());
        }
    }
}
