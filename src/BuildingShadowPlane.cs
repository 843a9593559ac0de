/*
 * Builds flat quads on the y=0 plane under a building by appending four vertices, four UVs and two
 * triangles to shared mesh lists, so many buildings can fill one mesh. The base class sizes and
 * centres the quad from the building's shadow size and shadow margin. The substrate subclass uses
 * the substrate size and no margin. _plane_position picks a texture tile in steps of
 * MAP_CELL_SIZE.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingShadowPlane
{
    public BuildingBase _build;
    protected static float MAP_CELL_SIZE = 0.25f;
    public Vector2 _plane_position = Vector2.zero;

    public BuildingShadowPlane(BuildingBase building)
    {
        this._build = building;
    }

    public virtual void make_uv(ref List<Vector3> vertices, ref List<int> tri, ref List<Vector2> uv)
    {
        // New triangle indices are offsets from the current vertex count, so they point at this
        // quad even when the lists already hold other buildings.
        int start_indec = vertices.Count;
        float w, h, cx, cy;

        w = _build.shadow_size.x / 2;
        h = _build.shadow_size.z / 2;

        // Centre of the building footprint in world units, shifted by the shadow margin; e.g. x=2
        // and width=2 give (1+2)*CELL_SIZE before the margin is added.
        cx = (0.5f * _build.width + _build.x) * Config.CELL_SIZE + _build.shadow_margin.x;
        cy = (0.5f * _build.height + _build.y) * Config.CELL_SIZE + _build.shadow_margin.y;

        vertices.Add(new Vector3(cx - w, 0, cy - h));
        vertices.Add(new Vector3(cx + w, 0, cy - h));
        vertices.Add(new Vector3(cx + w, 0, cy + h));
        vertices.Add(new Vector3(cx - w, 0, cy + h));

        // Each UV corner is offset by _plane_position times MAP_CELL_SIZE; with position (1,2) the
        // tile spans u 0.25–0.5 and v 0.5–0.75.
        uv.Add(new Vector2(MAP_CELL_SIZE, 0.0f) + _plane_position * MAP_CELL_SIZE);
        uv.Add(new Vector2(MAP_CELL_SIZE, MAP_CELL_SIZE) + _plane_position * MAP_CELL_SIZE);
        uv.Add(new Vector2(0, MAP_CELL_SIZE) + _plane_position * MAP_CELL_SIZE);
        uv.Add(new Vector2(0, 0) + _plane_position * MAP_CELL_SIZE);

        // Triangles 3-2-0 and 2-1-0 cover the quad, and this winding decides which side is
        // front-facing.
        tri.Add(start_indec + 3);
        tri.Add(start_indec + 2);
        tri.Add(start_indec);
        tri.Add(start_indec + 2);
        tri.Add(start_indec + 1);
        tri.Add(start_indec);
    }
}

public class BuildingSubstratePlane : BuildingShadowPlane
{
    public BuildingSubstratePlane(BuildingBase building)
        :base(building)
    {

    }

    public override void make_uv(ref List<Vector3> vertices, ref List<int> tri, ref List<Vector2> uv)
    {
        int start_indec = vertices.Count;
        float w, h, cx, cy;

        w = _build.substrate_size.x / 2;
        h = _build.substrate_size.z / 2;

        // Same footprint centre as the shadow but without shadow_margin, so the substrate stays
        // centred on the building.
        cx = (0.5f * _build.width + _build.x) * Config.CELL_SIZE;
        cy = (0.5f * _build.height + _build.y) * Config.CELL_SIZE;

        vertices.Add(new Vector3(cx - w, 0, cy - h));
        vertices.Add(new Vector3(cx + w, 0, cy - h));
        vertices.Add(new Vector3(cx + w, 0, cy + h));
        vertices.Add(new Vector3(cx - w, 0, cy + h));

        uv.Add(new Vector2(MAP_CELL_SIZE, 0.0f) + _plane_position * MAP_CELL_SIZE);
        uv.Add(new Vector2(MAP_CELL_SIZE, MAP_CELL_SIZE) + _plane_position * MAP_CELL_SIZE);
        uv.Add(new Vector2(0, MAP_CELL_SIZE) + _plane_position * MAP_CELL_SIZE);
        uv.Add(new Vector2(0, 0) + _plane_position * MAP_CELL_SIZE);

        tri.Add(start_indec + 3);
        tri.Add(start_indec + 2);
        tri.Add(start_indec);
        tri.Add(start_indec + 2);
        tri.Add(start_indec + 1);
        tri.Add(start_indec);
    }
}
