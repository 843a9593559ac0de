/*
 * Skill effect that scales outgoing damage by value when the target's mask, taken relative to the
 * caster's player, shares any bit with damage_target.
 */
using UnityEngine;
using System.Collections;

public class SkillEffectTargetDamageModifier : SkillEffectBase<SkillEffectTargetDamageModifier> {
	
	/// <summary>
	/// Bit mask compared with object_mask; any bit in common enables the multiplier.
	/// </summary>
	public int damage_target;
	
	public SkillEffectTargetDamageModifier(Hashtable data) : base(data) {}
	public SkillEffectTargetDamageModifier() : base() {}
		
	public override void load_data(Hashtable data) {
		base.load_data(data);

		if (data.ContainsKey("damage_target")) {
			damage_target = int.Parse(data["damage_target"].ToString());
		}
	} 
	
	public override ISkillEffect make_copy() {
		var res = base.make_copy() as SkillEffectTargetDamageModifier;
		res.damage_target = damage_target;
		
		return res;
	}
	
	/// <summary>
	/// target_obj is checked before it is dereferenced, so it may be null or destroyed
	/// here.
	/// </summary>
	public override float affect_damage (float input_damage, ObjectBase target_obj) {
		if (target_obj) Debug.Log(target_obj + " " +  target_obj.object_mask(caster_player));
		// Damage 100 with value 1.5 becomes 150 when a bit matches. Otherwise it is returned
		// unchanged.
		if (target_obj && (target_obj.object_mask(caster_player) & damage_target) > 0) {
			input_damage *= value;
			Debug.Log("Attaking" + target);
		}	
		
		return input_damage;
	}
}
