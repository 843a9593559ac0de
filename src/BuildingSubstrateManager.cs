/*
 * Shadow manager variant that registers as Config.substrate_manager, builds BuildingSubstratePlane
 * pieces and leaves the renderer's material unchanged.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class BuildingSubstrateManager : BuildingShadowManager
{
    protected override void init_manager()
    {
        Config.substrate_manager = this;
    }

    protected override BuildingShadowPlane create_plane(BuildingBase building)
    {
        return new BuildingSubstratePlane(building);
    }

    protected override void init_material()
    {
    }
}
