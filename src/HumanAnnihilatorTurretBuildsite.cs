/*
 * Building with a default cone shadow covering its full footprint times the class scale, so width
 * 3 at scale 1 gives 3 cells.
 */
using UnityEngine;

public class HumanAnnihilatorTurretBuildsite : BuildingBase {

    protected override Vector2 shadow_style {
        get {
            return BuildingShadowManager.DEFAULT_CONE;
        }
    }

    public override Vector3 shadow_size {
        get {
            float scale = base_class.scale;
            return new Vector3(width * Config.CELL_SIZE * 1f * scale, 0, height * Config.CELL_SIZE * 1f * scale);
        }
    }

    /// <summary>
    /// The offset is fixed at (0.7, -0.7) and, unlike shadow_size, does not depend on width or
    /// scale.
    /// </summary>
    public override Vector2 shadow_margin {
        get {
            return new Vector2(0.7f, -0.7f);
        }
    }
}
