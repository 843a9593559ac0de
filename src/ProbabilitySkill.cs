/*
 * Instant skill that applies its effects to an object parameter only when a random roll passes a
 * configured percentage.
 */
using UnityEngine;
using System;

public class ProbabilitySkill : InstantSkill 
{	
	protected int _probability;
	
	public ProbabilitySkill() {
		_probability = base_class.get_param<int>("_probability");
	}
		
	protected override bool process_skill(object param) {
		ObjectBase obj = param as ObjectBase;
		if (obj) {	
			// The roll is 0 to 99, and rolls up to and including _probability pass.
			int _chance = UnityEngine.Random.Range(0, 100);
			if (_chance <= _probability) {				
				add_effects(obj);
				return true;
			}
		}
		
		return false;
	}
}
