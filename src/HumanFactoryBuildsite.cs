/*
 * Sizes the factory build site's shadow to its full cell footprint. The margin is 0.7 per width
 * cell, with a fixed depth offset of -2.
 */
using UnityEngine;

public class HumanFactoryBuildsite : BuildingBase
{
    public override Vector3 shadow_size
    {
        get
        {
            return new Vector3((float) this.width * (float) Config.CELL_SIZE * 1f, 0.0f, (float) this.height * (float) Config.CELL_SIZE * 1f);
        }
    }

    public override Vector2 shadow_margin
    {
        get
        {
            return new Vector2((float) this.width * 0.7f, -2f);
        }
    }
}
