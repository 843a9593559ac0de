/*
 * Camp building that overrides only its shadow: full width, 80% depth, and a margin of 1.5 × width
 * and -2.
 */
using UnityEngine;

public class GallarCampControlerBase : BuildingBase
{
    public GallarCampControlerBase()
        : base()
    {
    }

    public override Vector3 shadow_size
    {
        get
        {
            return new Vector3(width * Config.CELL_SIZE, 0, height * Config.CELL_SIZE * 0.8f);
        }
    }
    public override Vector2 shadow_margin
    {
        get
        {
            return new Vector2(width * 1.5f, -2);
        }
    }
}
