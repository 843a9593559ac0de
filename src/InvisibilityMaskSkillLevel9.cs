/*
 * Aura skill type that adds no behavior beyond AuraSkill.
 */
using UnityEngine;

public class InvisibilityMaskSkillLevel9 : AuraSkill {
	public InvisibilityMaskSkillLevel9() {
	}
}
