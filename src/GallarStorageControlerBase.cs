using UnityEngine;

public class GallarStorageControlerBase : StorageBase
{
    public GallarStorageControlerBase()
        : base()
    {
    }
    public override Vector3 shadow_size
    {
        get
        {
            // Full-footprint shadow with a margin of 0.7 width and -2 depth.
            return new Vector3(width * Config.CELL_SIZE, 0, height * Config.CELL_SIZE);
        }
    }
    public override Vector2 shadow_margin
    {
        get
        {
            return new Vector2(width * 0.7f, -2);
        }
    }
}
