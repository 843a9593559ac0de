/*
 * Healing aura skill that plays the heal sound, set before base initialization.
 */
using UnityEngine;

public class HealingScrollSkill : AuraSkill {
	public HealingScrollSkill() {
	}

	public override void init ()
	{
		soundName = "heal";
		base.init ();
	}
}
