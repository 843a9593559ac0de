/*
 * Barracks variant of the units factory that overrides only its shadow: full width, 60% depth, and
 * a margin of 0.7 × width and -4.
 */
using UnityEngine;

public class GallarBarrakControlerBase : UnitsFactoryBase
{
    public GallarBarrakControlerBase()
        : base()
    {
    }

    public override Vector3 shadow_size
    {
        get
        {
            return new Vector3(width * Config.CELL_SIZE, 0, height * Config.CELL_SIZE * 0.6f);
        }
    }
    public override Vector2 shadow_margin
    {
        get
        {
            return new Vector2(width * 0.7f, -4);
        }
    }
}
