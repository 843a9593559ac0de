/*
 * A storage building whose prefab shows how full the player's money is, redrawn only when the fill
 * fraction changes. Enemy casters get mask 72 and the owner gets the ground mask.
 */
using System.Linq;
using UnityEngine;

public class StorageBase : LootBuilding
{
    /// <summary>
    /// Starts at -1, which no fraction can equal, so the first tick with a loaded prefab always
    /// updates.
    /// </summary>
    private float _last_percets = -1f;

    protected override void tick()
    {
        base.tick();
        if (!prefab) // prefab not loaded
            return;

        // Capacity cancels out when it is nonzero, leaving money/max_money capped at 1; for
        // example, 300 of 1000 gives 0.3.
        float percents = Mathf.Min(1.0f, (long)Config.app_user.money * ((float)capacity / (float)(long)Config.app_user.max_money) / capacity);
        if (percents != _last_percets)
        {
            update_prefab(percents);
            _last_percets = percents;
        }
    }

    protected override void play_select_sound()
    {
        SoundManager.Instance.play("hranilishe", object_transform.position);
    }

    public override int object_mask(int caster_player)
    {
        if (player != caster_player)
            return 72;

        return (int)BaseObjectType.GROUND;
    }
}
