/*
 * Gives a melee unit a teleport. on_init reads the Teleport skill's range and countdown, but only
 * at level 4 or higher with skill slot 2 chosen. On each tick, after the base movement,
 * process_move jumps the unit to just short of its primary target once the target lies between the
 * two ranges and the countdown has run out.
 */
using UnityEngine;

public class HumanAssassin : MeleeUnitBase
{
    /// <summary>
    /// Drops by Time.deltaTime on every move tick, and a jump is allowed only once it reaches zero
    /// or below. After each jump it is reset to teleport_delay.
    /// </summary>
    private float teleport_timer;
    /// <summary>
    /// Both ranges are stored squared, so they compare directly with sqr_distance_to_target without
    /// a square root.
    /// </summary>
    private float teleport_max_range;
    private float teleport_min_range;
    private float teleport_delay;

    protected override void add_ai()
    {
        // Player-controlled units get no AI unless the tutorial is active.
        if (!TutorialManager.tutorial_active && Config.is_player_user())
            return;
        if (side == Config.SIDE_ATTACKER)
            _ai = new AssassinAI(this);
        else
        {
            _ai = new UnitAI(this);
            if (!Config.current_user.is_pve_user)
                _use_teleport = true;
        }
    }

    public override void on_init()
    {
        base.on_init();
        if (level >= 4 && selected_skill_index == 2)
        {
            this._use_teleport = true;
            SkillBase skillBase = DataListBase<SkillsList, Baseclass>.get_by_name("Teleport").get_new_class_instance() as SkillBase;
            this.teleport_max_range = skillBase.range * skillBase.range;
            this.teleport_min_range = (float) this.base_class.range * (float) this.base_class.range;
            this.teleport_delay = skillBase.base_class.get_param<float>("_countdown");
        }
    }

    public override void play_death_sound()
    {
        MonoSingleton<SoundManager>.Instance.play(string.Format("killer_death", new object[0]), this.object_transform.position, false);
    }

    public override void play_attack_sound()
    {
        MonoSingleton<SoundManager>.Instance.play("killer_attack", this.object_transform.position, false);
    }

    protected override void process_move()
    {
        base.process_move();
        this.teleport_timer -= Time.deltaTime;
        if (this.selected_skill_index != 2 || !(bool) ((Object) this.ai.primary_target))
            return;
        float num1 = ObjectBase.sqr_distance_to_target(this.object_transform.position, this.ai.primary_target);
        // With skill range 10 and base range 3, a jump needs an active path and a squared distance
        // between 9 and 100.
        if (this._path == null || (double) num1 > (double) this.teleport_max_range || ((double) num1 < (double) this.teleport_min_range || (double) this.teleport_timer > 0.0))
            return;
        // Lands one unit short of the target along the line to it, so at squared distance 49 the
        // unit moves 6 units.
        Vector3 vector3 = this.object_transform.localPosition + (this.ai.primary_target.transform.position - this.object_transform.localPosition).normalized * (Mathf.Sqrt(num1) - 1f);
        this.teleport_timer = this.teleport_delay;
        AutoDestroyEffect effect = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/teleport_in", 0.5f);
        effect.cachedTransform.position = this._current_path_position;
        effect = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/teleport_out", 0.5f);
        effect.cachedTransform.position = vector3;
        // set_position takes cell coordinates, so world x and z are divided by CELL_SIZE.
        this.set_position(vector3.x / (float) Config.CELL_SIZE, vector3.z / (float) Config.CELL_SIZE);
        this.stop(false);
    }
}
