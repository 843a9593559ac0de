/*
 * Aura skill type that adds no behavior beyond AuraSkill.
 */
using UnityEngine;

public class InvisibilityMaskSkillLevel7 : AuraSkill {
	public InvisibilityMaskSkillLevel7() {
	}
}
