/*
 * Holds the active buffs and keeps their effects on field objects: FixedUpdate ticks every buff at
 * a fixed interval, and new effects are copied onto each object whose mask matches the effect's
 * target.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffManager : MonoSingleton<BuffManager> {
    private List<BuffData> _buffs;

    public BuffManager () {
        _buffs = new List<BuffData>();
    }

    private float _effect_timer = 0;

    public void FixedUpdate () {
        if (_effect_timer < Time.time) {
            tick_effects();
            _effect_timer = Time.time + Config.EFFECT_UPDATE_INTERVAL;
        }
    }

    /// <summary>
    /// Iterating from the end keeps the loop valid if a buff removes itself during its tick.
    /// </summary>
    protected void tick_effects () {
        for (int i = _buffs.Count - 1; i >= 0; i--)
            _buffs[i].tick();
    }

    public void remove_buff (BuffData buff) {
        if (_buffs.Contains(buff)) {
            _buffs.Remove(buff);
            Config.gui_manager.attack_units_panel.remove_buff(buff);
            Config.gui_manager.refresh_gui();
        }
    }

    /// <summary>
    /// Only one active buff per scroll class, matched by reference.
    /// </summary>
    public bool can_use_scroll (Baseclass scroll) {
        foreach (var buff in _buffs) {
            if (buff.scroll_class == scroll)
                return false;
        }
        return true;
    }

    public void use_skill_scroll (Baseclass scroll) {
    }

    public void apply_effects_to_obj (ObjectBase obj) {
        foreach (var buff in _buffs) {
            if (is_valid_target(obj, buff.effect.caster_player, buff.effect.target))
                obj.add_effect(buff.effect.make_copy());
        }
    }

    /// <summary>
    /// Matches when the object's mask for the caster player shares a bit with the target mask. The
    /// default of -1 matches any nonzero mask.
    /// </summary>
    private bool is_valid_target (ObjectBase obj, int player, int target_mask = -1) {
        return obj != null && (obj.object_mask(player) & target_mask) > 0;
    }

    public void apply_new_effect (ISkillEffect effect) {
        foreach (ObjectBase obj in Config.object_manager.all()) {
            if (is_valid_target(obj, effect.caster_player, effect.target))
                obj.add_effect(effect.make_copy());
        }
    }

    /// <summary>
    /// Removes attacking-type buffs without the panel and GUI refresh that remove_buff does.
    /// </summary>
    public void remove_attack_buffs () {
        for (int i = _buffs.Count - 1; i >= 0; i--) {
            if (_buffs[i].scroll_class.get_param<string>("_type") == ItemsManager.ScrollType.attacking.ToString())
                _buffs.RemoveAt(i);
        }
    }
}
