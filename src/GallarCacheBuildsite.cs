/*
 * Building whose shadow spans its full width and 0.6 of its depth, ignoring scale, and is offset
 * by 0.7 times its width and -4.
 */
using UnityEngine;

public class GallarCacheBuildsite : BuildingBase {

    public override Vector3 shadow_size {
        get {
            return new Vector3(width * Config.CELL_SIZE, 0, height * Config.CELL_SIZE * 0.6f);
        }
    }

    public override Vector2 shadow_margin {
        get {
            return new Vector2(width * 0.7f, -4);
        }
    }
}
