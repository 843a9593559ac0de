/*
 * Nature object with a default round shadow covering 0.45 of its footprint, multiplied by the
 * class scale; width 2 at scale 1 gives 0.9 cells.
 */
using UnityEngine;

public class CrystalsB : NatureObjectBase {

    protected override Vector2 shadow_style {
        get {
            return BuildingShadowManager.DEFAULT_ROUND;
        }
    }

    public override Vector3 shadow_size {
        get {
            float scale = base_class.scale;
            return new Vector3(width * Config.CELL_SIZE * 0.45f * scale, 0, height * Config.CELL_SIZE * 0.45f * scale);
        }
    }
}
