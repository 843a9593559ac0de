/*
 * Base for every skill effect, where T is the concrete subclass so that make_copy can build a
 * fresh instance of the right type. load_data fills an effect from a Hashtable, and
 * is_valid_target then checks it against each object. After that, the effect is either applied
 * once through process_instant_effect or kept on an object and advanced by tick until its timer
 * reaches duration. Subclasses override the hook methods for damage, dodge, bonuses, flags and
 * descriptions, and inherit the timing, copying and targeting rules.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillEffectBase<T> : ISkillEffect where T : new() {
    protected bool invisibility;
    /// <summary>
    /// Seconds elapsed since the effect started or was last reset. Each tick adds
    /// Config.EFFECT_UPDATE_INTERVAL to it, and duration_left and make_copy read it.
    /// </summary>
    protected float _timer;

    public SkillEffectBase(Hashtable data) {
        load_data(data);
    }

    public SkillEffectBase() {
    }

    public bool is_instant {
        get;
        set;
    }

    public bool can_be_dispell {
        get;
        set;
    }

    public float duration {
        get;
        set;
    }

    public float radius {
        get;
        set;
    }

    public string hash {
        get;
        set;
    }

    public float value {
        get;
        set;
    }

    public string field {
        get;
        set;
    }

    public int type {
        get;
        set;
    }

    public ObjectBase obj {
        get;
        set;
    }

    public Hashtable raw_data {
        get;
        set;
    }

    public int target {
        get;
        set;
    }

    public SkillBase skill {
        get;
        set;
    }

    public int caster_player {
        get;
        set;
    }

    public bool is_positive {
        get;
        set;
    }

    public string effect_prefab_path {
        get;
        set;
    }

    public float duration_left {
        get {
            return duration - _timer;
        }
    }

    /// <summary>
    /// A missing key leaves its property at its current value. Numbers are read through ToString
    /// and Parse, so both strings and numbers in the table work, and text that cannot be parsed
    /// throws.
    /// </summary>
    public virtual void load_data(Hashtable data) {
        // raw_data must be set before update_value runs, because update_value reads the value and
        // level_bonus keys from it.
        raw_data = data;
        update_value();
        if (data.ContainsKey("radius"))
            radius = float.Parse(data["radius"].ToString());
        if (data.ContainsKey("duration"))
            duration = float.Parse(data["duration"].ToString());
        if (data.ContainsKey("field"))
            field = data["field"] as string;
        if (data.ContainsKey("type"))
            type = int.Parse(data["type"].ToString());
        if (data.ContainsKey("target"))
            target = int.Parse(data["target"].ToString());
        if (data.ContainsKey("can_be_dispell"))
            can_be_dispell = Boolean.Parse(data["can_be_dispell"].ToString());
    }

    /// <summary>
    /// value becomes the value key plus level_bonus times the user's hq_level; for example, value
    /// 10, level_bonus 2 and hq_level 5 give 20. Because value is re-read from raw_data first,
    /// calling this again does not stack the bonus, unless the value key is absent.
    /// </summary>
    public void update_value() {
        if (raw_data.ContainsKey("value"))
            value = float.Parse(raw_data["value"].ToString());
        if (raw_data.ContainsKey("level_bonus"))
            value += float.Parse(raw_data["level_bonus"].ToString()) * (int)Config.app_user.hq_level;
    }

    /// <summary>
    /// Without the MASK_SELF bit in target, the object's mask as seen from caster_player must share
    /// a bit with target. With that bit set, the caster object skips the mask test, and every other
    /// object still needs a shared bit.
    /// </summary>
    public virtual bool is_valid_target(ObjectBase obj) {
        if (obj == null)
            return false;

        if ((target & ObjectBase.MASK_SELF) == 0) {
            if ((obj.object_mask(caster_player) & target) == 0)
                return false;
        }
        else {
            if (obj != skill.caster_object)
                if ((obj.object_mask(caster_player) & target) == 0)
                    return false;
        }

        // An object that already carries an effect with the same hash is rejected, which keeps one
        // copy of each effect per object. Hashes are compared with ==, so two null hashes also
        // count as a match.
        foreach (var effect in obj.effects()) {
            if (hash == effect.hash)
                return false;
        }

        return true;
    }

    public virtual void process_instant_effect(ObjectBase obj) {
    }

    public virtual bool affect_dodge(HitInfo hit_info) {
        return false;
    }

    /// <summary>
    /// Each call advances the timer by one update interval and removes this effect from the object
    /// once the timer reaches duration. With duration 3 and an interval of 0.5, removal happens on
    /// the sixth tick.
    /// </summary>
    public virtual void tick(ObjectBase obj) {
        _timer += Config.EFFECT_UPDATE_INTERVAL;

        if (_timer >= duration)
            obj.remove_effect(this);
    }

    /// <summary>
    /// Same timing as the object overload, but the holder removes its effect without being told
    /// which one.
    /// </summary>
    public virtual void tick(BuffData obj) {
        _timer += Config.EFFECT_UPDATE_INTERVAL;

        if (_timer >= duration)
            obj.remove_effect();
    }

    public void reset_timer() {
        _timer = 0;
    }

    /// <summary>
    /// Restarts the countdown only; the new effect's value and duration are not taken over.
    /// </summary>
    public virtual void stack_effect(ISkillEffect new_effect) {
        reset_timer();
    }

    public virtual void apply_bonuses(ObjectBase obj) {
    }

    public virtual float affect_damage(float input_damage, ObjectBase target) {
        return input_damage;
    }

    public virtual bool is_bash {
        get {
            return false;
        }
    }

    public virtual bool is_silince {
        get {
            return false;
        }
    }

    public virtual bool is_invisible {
        get {
            return false;
        }
    }

    /// <summary>
    /// The copy gets the remaining time as its duration and starts with a fresh timer, so it ends
    /// when this one would: duration 10 with 4 seconds elapsed yields a copy with duration 6. obj
    /// and is_instant are not set on the copy.
    /// </summary>
    public virtual ISkillEffect make_copy() {
        var copy = new T() as ISkillEffect;
        copy.raw_data = raw_data;
        copy.value = value;
        copy.duration = this.duration - _timer;
        copy.radius = radius;
        copy.field = field;
        copy.type = type;
        copy.is_positive = is_positive;
        copy.can_be_dispell = can_be_dispell;
        copy.target = target;
        copy.skill = skill;
        copy.caster_player = caster_player;
        copy.effect_prefab_path = effect_prefab_path;
        copy.hash = hash;
        return copy;
    }

    public virtual void add_effect_description(List<SkillDescriptionParameter> desk) {
    }

    public virtual void start_effect() {
    }

    /// <summary>
    /// Pushing the timer to duration makes the next tick remove the effect.
    /// </summary>
    public virtual void end_effect() {
        this._timer = this.duration;
    }

    /// <summary>
    /// The value line appears only for positive values, and the distance line only when range is
    /// above 1. Distance is shown as range times two.
    /// </summary>
    public virtual List<SkillDescriptionParameter> get_scroll_description(SkillBase _skill) {
        List<SkillDescriptionParameter> return_list = new List<SkillDescriptionParameter>();
        if (value > 0)
            return_list.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_tooltip_" + field), value.ToString(), SkillDescriptionParameter.ParameterType.Netural, false));

        if (_skill.range > 1)
            return_list.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_tooltip_distance"), (_skill.range * 2f).ToString(), SkillDescriptionParameter.ParameterType.Netural, false));
        return return_list;
    }
}

// The effect types that the data's "type" holds; NORMAL adds flat, MULTIPLYER adds a percent.
public class SkillEffectBase {
	public class EffectType {
		public const int NORMAL = 0;
		public const int MULTIPLYER = 1;
	}
}
