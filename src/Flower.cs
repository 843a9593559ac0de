/*
 * Nature object with a default cone shadow covering 0.85 of its footprint, multiplied by the class
 * scale; width 2 at scale 1 gives 1.7 cells.
 */
using UnityEngine;

public class Flower : NatureObjectBase {

    protected override Vector2 shadow_style {
        get {
            return BuildingShadowManager.DEFAULT_CONE;
        }
    }

    public override Vector3 shadow_size {
        get {
            float scale = base_class.scale;
            return new Vector3(width * Config.CELL_SIZE * 0.85f * scale, 0, height * Config.CELL_SIZE * 0.85f * scale);
        }
    }

}
