/*
 * Skill set up only from target masks and a primary-target multiplier, passing true to its base
 * constructor.
 */
using UnityEngine;

public class FakeSkill : SkillBase {

	public FakeSkill(int target_mask, int primary_target_mask = 0, float primary_multiplier = 1f) : base(true) {
		_target = target_mask;
		_primary_target = primary_target_mask;
		_primary_multiplier = primary_multiplier;
	}
}
