/*
 * Holds an object's combat stats and derives their effective values from a base class.
 * load_from_obj or load_from_baseclass fills each stat's base_value for the level, and
 * load_from_obj also uses the object's side, then both clear the bonuses. Other code can then
 * change add_value and multiplier. recalc turns each stat into value = (base_value + add_value) *
 * (1 + multiplier) and derives dps, cps and armor_coef. load_from_obj does not call recalc, so its
 * values stay stale until recalc runs; load_from_baseclass calls it itself.
 */
using System;
using UnityEngine;

/// <summary>
/// One stat: base_value comes from the base class, add_value and multiplier are bonuses, value is
/// set by recalc, and sqrValue is the square recalc stores for four of the stats.
/// </summary>
public class Attribute
{
	public	float	value = 0;
	public	float	base_value = 0;
	public	float	multiplier = 0;
	public	float	add_value = 0;
	public	float	sqrValue = 0;
}



public class ObjectAttributes
{
	public Attribute   max_hitpoints = new Attribute();
	public Attribute   speed = new Attribute();
	public Attribute   damage = new Attribute();
	public Attribute   armor = new Attribute();
	/// <summary>
	/// Damage factor derived from armor by recalc; see get_armor_coef.
	/// </summary>
	public float       armor_coef = 0;
	public Attribute   attack_rate = new Attribute();
	public Attribute   attack_aoe = new Attribute();
	public Attribute   range = new Attribute();	
	public Attribute   agr_radius = new Attribute();
	public Attribute   safety_range = new Attribute();
	
	
	public float	   shield = 0;
	/// <summary>
	/// Kept between 0 and max_hitpoints.value by the hitpoints setter.
	/// </summary>
	protected float	   _hitpoints = 0;
	public float	   dps = 0;
	public float	   cps = 0;
	public float	   penalty_coef = 0;
	public float	   physics_radius = 0;
	public float	   rotation_speed;
	public float	   projectile_speed;
	public float	   primary_damage_multiplier;
	
	protected Baseclass baseclass;
	protected ObjectBase obj;
	
	private int _level;
	public int	level { 
		get {
			return _level;
		}
		set {
			_level = value;
		}
	}
	
	/// <summary>
	/// Binds the object and its base class, then sets base values and clears bonuses; recalc must
	/// still be called.
	/// </summary>
	public void load_from_obj(ObjectBase obj) {
     
		this.baseclass = obj.base_class;
        this.obj       = obj;
		
		reset();
		reset_bonuses();
    }
	
	public virtual void reset() {
		{
			// Units take totals for the base class level minus one; buildings take the flat base
			// class value. Hitpoints, damage and armor are replaced below when level is non-zero.
			armor.base_value = !obj.is_building ? baseclass.get_total_armor(baseclass.level-1) : baseclass.armor;
			// Defenders use the defence speed and defence AoE instead of the plain values.
			speed.base_value = obj.side != Config.SIDE_DEFENDER ? baseclass.speed : baseclass.get_total_speed_in_defence();
			damage.base_value = !obj.is_building ? baseclass.get_total_damage(baseclass.level-1) : baseclass.damage;
			range.base_value = baseclass.range;
			safety_range.base_value = baseclass.safety_range;
			max_hitpoints.base_value = !obj.is_building ? baseclass.get_total_hitpoints(baseclass.level-1) : baseclass.hitpoints;
			attack_rate.base_value = baseclass.attack_rate;
			attack_aoe.base_value = obj.side != Config.SIDE_DEFENDER ? baseclass.attack_aoe : baseclass.defence_attack_aoe;
			agr_radius.base_value = baseclass.agr_radius;
			// Defenders use the defence multiplier unless the current user is a PvE user.
			primary_damage_multiplier = obj.side != Config.SIDE_DEFENDER || Config.current_user.is_pve_user ? baseclass.primary_damage_multiplier : baseclass.defence_damage_multiplier;
			
			
			check_hash();
			rotation_speed = baseclass.rotation_speed;
			projectile_speed = baseclass.projectile_speed;
			// Level is zero-based: an object at level 1 stores 0 and keeps the values above.
			level = obj.level-1;
		}
			
		if(level != 0) {
			// Defenders take defence totals for hitpoints and damage; armor is the same for both
			// sides.
			if (obj.side == Config.SIDE_DEFENDER) {
				max_hitpoints.base_value = !obj.is_building ? baseclass.get_total_hitpoints_in_defence(level) : baseclass.hitpoints;
				damage.base_value = !obj.is_building ? baseclass.get_total_damage_in_defence(level) : baseclass.damage;
			}
			else {
				damage.base_value = !obj.is_building ? baseclass.get_total_damage(level) : baseclass.damage;
				max_hitpoints.base_value = !obj.is_building ? baseclass.get_total_hitpoints(level) : baseclass.hitpoints;
			}
			
			
			armor.base_value = !obj.is_building ? baseclass.get_total_armor(level) : baseclass.armor;
		}
	}
	/// <summary>
	/// The setter clamps to the range 0 to max_hitpoints.value, so hitpoints set above the old
	/// maximum are capped until max_hitpoints is recalculated.
	/// </summary>
	public virtual float hitpoints { 
		get {
			return _hitpoints;
		} 
		set {
			_hitpoints = Mathf.Clamp(	value, 
										0, 
										max_hitpoints.value);
		}
	}

    public void check_hash() {
    }
	
	
	
	public  void reset_bonuses() { 
		// Bonuses go back to zero so each value equals its base_value after the next recalc.
		armor.add_value = armor.multiplier = 
		speed.add_value = speed.multiplier = 
		damage.add_value = damage.multiplier = 
		range.add_value = range.multiplier = 
		safety_range.add_value = safety_range.multiplier = 
		max_hitpoints.add_value = max_hitpoints.multiplier = 
		attack_rate.add_value = attack_rate.multiplier = 
		attack_aoe.add_value = attack_aoe.multiplier = 
		agr_radius.add_value = agr_radius.multiplier = 0.0f;
	}
	
	public void recalc() {
		// Example: base 10, add 2 and multiplier 0.5 give (10 + 2) * 1.5 = 18.
		armor.value = (armor.base_value + armor.add_value) * (1 + armor.multiplier);
		// Speed and attack rate are floored at 0; other stats can go negative.
		speed.value = Mathf.Max((speed.base_value + speed.add_value) * (1 + speed.multiplier) , 0.0f);
		damage.value = (damage.base_value + damage.add_value) * (1 + damage.multiplier) ;
		range.value = (range.base_value + range.add_value) * (1 + range.multiplier);
		safety_range.value = (safety_range.base_value + safety_range.add_value) * (1 + safety_range.multiplier);
		// The old maximum keeps current hitpoints at the same share: 50 of 100 becomes 100 when
		// the maximum rises to 200. The new maximum is written first, so the setter clamps against
		// it. While the old maximum is 0, hitpoints are left unchanged.
		float mha = max_hitpoints.value;
		max_hitpoints.value = (max_hitpoints.base_value + max_hitpoints.add_value) * (1 + max_hitpoints.multiplier) ;
		if (mha != 0) {
			hitpoints = hitpoints / mha * max_hitpoints.value ;
		}
		attack_rate.value = Mathf.Max((attack_rate.base_value + attack_rate.add_value) * (1 + attack_rate.multiplier) , 0.0f);
		attack_aoe.value = (attack_aoe.base_value + attack_aoe.add_value) * (1 + attack_aoe.multiplier);
		agr_radius.value = (agr_radius.base_value + agr_radius.add_value) * (1 + agr_radius.multiplier);
		
		// Equals 1 / (1 + armor * ARMOR_COEF): a product of 1 gives 0.5, and armor 0 gives 1.
		armor_coef = 1.0f - armor.value * Config.ARMOR_COEF / (1.0f + armor.value * Config.ARMOR_COEF);
		
		range .sqrValue 			= range         .value * range         .value;
		safety_range.sqrValue = 	safety_range	.value * safety_range  .value;
		attack_aoe  .sqrValue = 	attack_aoe  	.value * attack_aoe    .value;
		agr_radius  .sqrValue = 	agr_radius  	.value * agr_radius    .value;
		// dps is damage times attack rate; cps is speed expressed in cells per unit of time.
		dps = damage.value * attack_rate.value;
		cps = speed.value / Config.CELL_SIZE;
		
		
		// Reset to 0.3 on every recalc.
		penalty_coef = 0.3f;
	}
	
	/// <summary>
	/// Same formula as armor_coef in recalc, for any armor value.
	/// </summary>
	static public float get_armor_coef(float _armorValue) {
		return 1.0f - _armorValue * Config.ARMOR_COEF / (1.0f + _armorValue * Config.ARMOR_COEF);
	}
	
	/// <summary>
	/// Returns the live Attribute instance for a name. safety_range has no case here, and an
	/// unknown name logs a warning and returns null.
	/// </summary>
	public Attribute GetAttribute( string attribute_name) {
		Attribute attribute = null;
		switch (attribute_name) {
		case "speed"				:
			attribute = speed;				
			break;
		case "agr_radius"			:
			attribute =	agr_radius;		
			break;
		case "armor"				:
			attribute = armor;				
			break;
		case "damage"				:
			attribute = damage;				
			break;
		case "range"				:		
			attribute = range;				
			break;
		case "max_hitpoints"		:
			attribute = max_hitpoints;		
			break;
		case "attack_rate"			:
			attribute = attack_rate;			
			break;
		case "attack_aoe"			:
			attribute = attack_aoe;			
			break;
			
		default:
			Debug.LogWarning("Attribute " + attribute_name + " doest not exists!");
			break;
		}
		return attribute ;
	}
	
	/// <summary>
	/// Copies all five fields into the existing instance instead of swapping the reference, so code
	/// holding that instance sees the new numbers.
	/// </summary>
	public void SetAttribute(string attribute_name,Attribute attribute) {
		Attribute current_attribute = GetAttribute(attribute_name);
		current_attribute.value = attribute.value;
		current_attribute.base_value = attribute.base_value;
		current_attribute.multiplier = attribute.multiplier;
		current_attribute.sqrValue = attribute.sqrValue;
		current_attribute.add_value = attribute.add_value;
	}
	
	/// <summary>
	/// Fills stats from a base class without an object: obj is left as it was, side-based defence
	/// values are not used, and recalc runs at the end.
	/// </summary>
	public void load_from_baseclass(Baseclass baseclass, int unit_current_level) {
        this.baseclass = baseclass;
		
     	set_values_from_baseclass(unit_current_level);
		reset_bonuses();
		recalc();
    }
	
	protected virtual void set_values_from_baseclass(int level) {
		
		this.level = level;
		// Units are detected by item_category here, where reset uses the object's is_building
		// flag.
		bool is_unit = baseclass.item_category == "units";
		armor.base_value = is_unit ? baseclass.get_total_armor(baseclass.level-1) : baseclass.armor;
		speed.base_value = baseclass.speed;
		damage.base_value = is_unit ? baseclass.get_total_damage(baseclass.level-1) : baseclass.damage;
		range.base_value = baseclass.range;
		safety_range.base_value = baseclass.safety_range;
		max_hitpoints.base_value = is_unit ? baseclass.get_total_hitpoints(baseclass.level-1) : baseclass.hitpoints;
		attack_rate.base_value = baseclass.attack_rate;
		attack_aoe.base_value = baseclass.attack_aoe;
		agr_radius.base_value = baseclass.agr_radius;
		primary_damage_multiplier = baseclass.primary_damage_multiplier;
		rotation_speed = baseclass.rotation_speed;
		projectile_speed = baseclass.projectile_speed;
		
		// A non-zero level replaces damage, hitpoints and armor with unit totals for that level;
		// other categories keep the flat values.
		if(level != 0) {
			
			damage.base_value = is_unit ? baseclass.get_total_damage(level) : baseclass.damage;
			max_hitpoints.base_value = is_unit ? baseclass.get_total_hitpoints(level) : baseclass.hitpoints;
			armor.base_value = is_unit ? baseclass.get_total_armor(level) : baseclass.armor;
		}
	}
}
