using System;
using System.Collections.Generic;
using System.Collections;

public interface ISkillEffect
{
    // For reload and save
    Hashtable raw_data{get;set;}

    // Activation
    float duration{get; set; }
    /// <summary>
    /// Has no setter, unlike duration, so callers cannot assign the remaining time.
    /// </summary>
    float duration_left{get;}
    string hash{get;set;}

    string field{get;set;}
    // If field is radius
    float radius{get; set;}
    /// <summary>
    /// Caster and target are held as ints, not as object references.
    /// </summary>
    int caster_player{get; set; }
    int target{get; set; }
    // Type of effect
    int type{get; set;}
    float value{get; set;}
    // Object that have this effect
    ObjectBase obj{get;set;}
    // What does effect cast
    string effect_prefab_path{get; set;}

    bool is_positive{get;set;}
    bool is_instant{get;set;}
    bool can_be_dispell{get;set;}

    // Information about effect
    bool is_silince{get;}
    /// <summary>
    /// These flags are read-only here, unlike the settable flags above.
    /// </summary>
    bool is_bash{get;}
    bool is_invisible{get;}

    SkillBase skill{get;set;}

    ISkillEffect make_copy();
  
    //// Executes for start, updates duration
    void tick(ObjectBase obj);

    // Overload for buffs
   void tick(BuffData obj);
 
    // Called when effect ends
    void end_effect();

    /// IS instant ///
    // Execvutes all the stuff and deletes it self
    void process_instant_effect(ObjectBase obj);

    /// Check effects ////
    bool affect_dodge(HitInfo hit_info);
    // Retruns new damage for units which has this effect
    // This applies for Blessing effect
    float affect_damage(float damage, ObjectBase target);

    // Set the timer to duration to launch effect on next tick
    void reset_timer();

    /// <summary>
    /// Gets another ISkillEffect to combine into this one.
    /// </summary>
    void stack_effect(ISkillEffect new_effect);

    void apply_bonuses(ObjectBase obj);

    /// <summary>
    /// Lets an effect refuse objects before it is applied.
    /// </summary>
    bool is_valid_target(ObjectBase obj);

    void load_data(Hashtable data);

    // Apply upgrade bonuses to this object
    void update_value();

    /// <summary>
    /// Adds to the caller's list, while get_scroll_description returns a list for the given skill.
    /// </summary>
    void add_effect_description(List<SkillDescriptionParameter> desk);

    List<SkillDescriptionParameter> get_scroll_description(SkillBase _skill);

    void start_effect();
};
