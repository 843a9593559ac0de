/*
 * An instant skill that attaches an aura prefab to its caster.
 */
using UnityEngine;

public class Leadership : InstantSkill {
	public Leadership() {
	}

	public override void init ()
	{
		base.init ();
		GameObject skillAura = ResourcesManager.GetInstatinatedPrefab("Prefubs/Skills/lidership_aura");
		// Parenting with a zero local position keeps the aura centered on the caster and makes it
		// follow the caster.
		skillAura.transform.parent = caster_object.object_transform;
		skillAura.transform.localPosition = Vector3.zero;
	}
}
