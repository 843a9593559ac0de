/*
 * Plasma variant of the Gallar beam turret. It loads a plasma bolt prefab in place of the laser,
 * which the base turret attaches to the gun and stretches toward targets. It also uses a
 * half-width shadow and its own attack sound.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class GallarPlasmaTurretControlerBase : GallarTurretBase
{
    public GallarPlasmaTurretControlerBase()
        : base()
    {
    }

    public override Transform load_laser()
    {
        return ResourcesManager.GetInstatinatedPrefab("Prefubs/Projectiles/gallar_plasma_turret_bolt").transform;
    }

    public override Vector3 shadow_size
    {
        get
        {
            // Half the footprint width in cells; for example, width 2 with a cell size of 10 gives
            // 10.
            return new Vector3(width * Config.CELL_SIZE * 0.5f, 0, height * Config.CELL_SIZE);
        }
    }
    public override Vector2 shadow_margin
    {
        get
        {
            return new Vector2(width * 0.5f, -1.75f);
        }
    }
    #region Animations and sounds
    public override void play_attack_sound()
    {
        MonoSingleton<SoundManager>.Instance.play("attack_gallar_plasma_turret", object_transform.position, false);
    }
    #endregion
}
