/*
 * Artillery turret variant that changes only its shadow footprint and its attack sound.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class GallarArtilleryTurretControlerBase : TurretBase
{
    public GallarArtilleryTurretControlerBase()
        : base()
    {
    }
    public override Vector3 shadow_size
    {
        get
        {
            // The shadow is 80% of the footprint width and the full depth; for example, width 3
            // with a cell size of 10 gives 24.
            return new Vector3(width * Config.CELL_SIZE * 0.8f, 0, height * Config.CELL_SIZE);
        }
    }
    public override Vector2 shadow_margin
    {
        get
        {
            // The margin is the width in cells across and -0.75 in depth.
            return new Vector2(width, -0.75f);
        }
    }

    #region Animations and sounds
    public override void play_attack_sound()
    {
        MonoSingleton<SoundManager>.Instance.play("attack_artillery_turret", object_transform.position, false);
    }
    #endregion
}
