/*
 * Aura skill type that adds no behavior beyond AuraSkill.
 */
using UnityEngine;

public class InvisibilityMaskSkillLevel3 : AuraSkill {
	public InvisibilityMaskSkillLevel3() {
	}
}
