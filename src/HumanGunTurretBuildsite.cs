/*
 * Gives the gun turret build site a cone shadow with a fixed margin. The shadow is its cell
 * footprint scaled by base_class.scale, so a scale of 0.5 halves both width and depth.
 */
using UnityEngine;

public class HumanGunTurretBuildsite : BuildingBase
{
    protected override Vector2 shadow_style
    {
        get
        {
            return BuildingShadowManager.DEFAULT_CONE;
        }
    }

    public override Vector3 shadow_size
    {
        get
        {
            float num = this.base_class.scale;
            return new Vector3((float) this.width * (float) Config.CELL_SIZE * 1f * num, 0.0f, (float) this.height * (float) Config.CELL_SIZE * 1f * num);
        }
    }

    public override Vector2 shadow_margin
    {
        get
        {
            return new Vector2(0.7f, -0.7f);
        }
    }
}
