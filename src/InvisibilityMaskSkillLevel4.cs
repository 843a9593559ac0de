/*
 * Aura skill type that adds no behavior beyond AuraSkill.
 */
using UnityEngine;

public class InvisibilityMaskSkillLevel4 : AuraSkill {
	public InvisibilityMaskSkillLevel4() {
	}
}
