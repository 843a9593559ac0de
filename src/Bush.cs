/*
 * Nature object drawing a default cone shadow sized at 0.55 of its cell footprint, multiplied by
 * the class scale.
 */
using UnityEngine;

public class Bush : NatureObjectBase {
    protected override Vector2 shadow_style {
        get {
            return BuildingShadowManager.DEFAULT_CONE;
        }
    }

    public override Vector3 shadow_size {
        get {
            float scale = base_class.scale;
            return new Vector3(width * Config.CELL_SIZE * 0.55f * scale, 0, height * Config.CELL_SIZE * 0.55f * scale);
        }
    }

}
