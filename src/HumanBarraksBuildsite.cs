/*
 * Gives the barracks build site its shadow settings. It uses the default shadow style and a
 * footprint-sized shadow whose depth is cut to 60%. The margin scales by 0.7 per width cell, with
 * a fixed -4 offset.
 */
using UnityEngine;

public class HumanBarraksBuildsite : BuildingBase
{
    protected override Vector2 shadow_style
    {
        get
        {
            return BuildingShadowManager.DEFAULT_SHADOW;
        }
    }

    public override Vector3 shadow_size
    {
        get
        {
            return new Vector3((float) ((int) this.width * Config.CELL_SIZE), 0.0f, (float) ((int) this.height * Config.CELL_SIZE) * 0.6f);
        }
    }

    public override Vector2 shadow_margin
    {
        get
        {
            return new Vector2((float) this.width * 0.7f, -4f);
        }
    }
}
