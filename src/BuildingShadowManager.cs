/*
 * Keeps one combined mesh of shadow planes for buildings on this object's MeshFilter. AddShadow,
 * RemoveShadow, SetShadowStyle and Clear edit a dictionary of planes keyed by building and mark
 * the mesh dirty. LateUpdate then rebuilds the mesh once from all planes, so many changes in one
 * frame cost a single rebuild. OnEnable creates the dictionary and mesh, so it must run before any
 * public method. Subclasses replace the plane type, the Config registration and the material
 * through the virtual init and create methods.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class BuildingShadowManager : MonoBehaviour
{
    #region fields
    /// <summary>
    /// NONE acts as a sentinel that AddShadow ignores; every other style vector is stored as the
    /// plane's _plane_position.
    /// </summary>
    public static Vector2 NONE = new Vector2(-1f, -1f);
    public static Vector2 DEFAULT_SHADOW = new Vector2(2f, 1f);        
    public static Vector2 DEFAULT_ROUND = new Vector2(0f, 2f);        
    public static Vector2 DEFAULT_CONE = new Vector2(1f, 2f);        
    public static Vector2 DEFAULT_BUILDING = new Vector2(0f, 0f);        
    public static Vector2 DEFAULT_BUILDING_SMALL = new Vector2(0f, 1f);
    public static Vector2 EXPLODE_1 = new Vector2(2f, 0f);        
    public static Vector2 EXPLODE_2 = new Vector2(1f, 0f);        
    
    protected Transform _shadow_prefub;
    protected Dictionary<ObjectBase, BuildingShadowPlane> _shadows;

    protected Mesh _mesh = null;
    protected MeshFilter _mesh_filter = null;

    protected bool _is_updated = false;

    public bool IsUpdated
    {
        get { return _is_updated; }
        set { _is_updated = value; }
    }
    #endregion fields

    #region public functions
    public void OnEnable()
    {
        init_manager();
        init_material();
        
        _shadows = new Dictionary<ObjectBase, BuildingShadowPlane>();
        _mesh = new Mesh();
        // DontSave keeps this generated mesh out of the saved scene.
        _mesh.hideFlags= HideFlags.DontSave;
        // Because the filter holds this same instance, each later rebuild changes what is drawn
        // without reassigning it.
        GetComponent<MeshFilter>().sharedMesh = _mesh;
    }
    
    #region init
    protected virtual void init_manager()
    {
        Config.shadow_manager = this;
    }
    
    protected virtual void init_material()
    {
        Material mat = (ResourcesManager.GetPrefab("Prefubs/Misc/building_shadow") as GameObject).renderer.sharedMaterial;
        GetComponent<MeshRenderer>().sharedMaterial = mat;
    }
    #endregion init
    
    public void LateUpdate()
    {
        // rebuild mesh if it`s dirty
        if (_is_updated)
        {
            rebuild_mesh();
            _is_updated = false;
        }
    }
    
    public void AddShadow(BuildingBase building)
    {
        AddShadow(building, DEFAULT_BUILDING);
    }

    public void AddShadow(BuildingBase building, Vector2 style)
    {
        // This returns before any plane is created; if the building already has a plane, that
        // plane is left unchanged.
        if (style == NONE) return;
        BuildingShadowPlane plane = create_plane(building);
        plane._plane_position = style;
        // The indexer replaces an existing plane for the same building instead of throwing, as
        // Dictionary.Add would.
        _shadows[building] = plane;
        _is_updated = true;
    }
    
    protected virtual BuildingShadowPlane create_plane(BuildingBase building)
    {
        return new BuildingShadowPlane(building);
    }

    public void RemoveShadow(BuildingBase building)
    {
        if (!_shadows.ContainsKey(building)) return;
        _shadows.Remove(building);
        _is_updated = true;
    }
    
    public void Clear()
    {
        _shadows.Clear();
        _is_updated = true;
    }

    public void SetShadowStyle(BuildingBase building, Vector2 style)
    {
        // An existing plane takes the style as given, even NONE; a building without a plane goes
        // through AddShadow, where NONE adds nothing.
        if (_shadows.ContainsKey(building))
            _shadows[building]._plane_position = style;
        else
            AddShadow(building, style);
        
        _is_updated = true;        
    }

    public void SetRandomExplode(BuildingBase building)
    {
        // The choice depends only on width: width 2 gives EXPLODE_1, width 3 gives EXPLODE_2.
        if(building.width <= 2)
            SetShadowStyle(building, EXPLODE_1);
        else
            SetShadowStyle(building, EXPLODE_2);
    }
    #endregion public functions

    #region private functions
    private void rebuild_mesh()
    {
        // Clearing first drops the previous vertices and triangles, so the new arrays start from
        // an empty mesh.
        _mesh.Clear();        
        List<int> triangles = new List<int>();
        List<Vector3> vertices = new List<Vector3>();
        List<Vector2> uv = new List<Vector2>();

        // contact vertices with others
        foreach (KeyValuePair<ObjectBase, BuildingShadowPlane>pair in _shadows)
        {            
            // Every plane appends to the same lists, passed by ref. Triangle indices must
            // therefore point at the vertices already gathered, in dictionary enumeration order.
            pair.Value.make_uv(ref vertices, ref triangles, ref uv);       
        }
        
        // Vertices are assigned before triangles because Unity checks triangle indices against the
        // current vertex count.
        _mesh.vertices = vertices.ToArray();
        _mesh.triangles = triangles.ToArray();
        _mesh.uv = uv.ToArray();
        _mesh.RecalculateNormals();
        _mesh.RecalculateBounds();
        _mesh.Optimize();
    }
    #endregion private functions
}
