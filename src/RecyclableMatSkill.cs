/*
 * Instant skill triggered with a building. It grants the caster an effect sized as a percentage of
 * that building's max hitpoints and shows a particle flying from the building to the caster. It
 * also records a replay event. fake_use replays only the visuals at the given positions.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecyclableMatSkill : InstantSkill {

	private float value;

	public RecyclableMatSkill() {
	}

	public override void init() {
		base.init();

		// Keeps the configured percentage, because process_skill overwrites _effects[0].value on
		// each use.
		value = _effects[0].value;
	}

	protected override bool process_skill(object param) {

		var building = param as ObjectBase;
		if (building.is_building == false)
			return false;
		// Percentage of the building's max hitpoints: 2000 at 10 gives 200.
		var new_value = building.attributes.max_hitpoints.value * value / 100;

		_effects[0].value = new_value;
		add_effects(caster_object);
		spawn_effect(building.object_transform.position, 1);

		this.caster_object.records_event(new ReplayEvent(ReplayEvent.TYPE_USE_SKILL, 
			new ReplayUseSkillEvent(base.base_class.class_id, 
				new List<Vector3>() { building.object_transform.position })));

		return true;
	}

	protected override void spawn_effect(Vector3 pos, float duration) {
		if (caster_object) {
			// The effect is lifted 1 unit above the position and sent toward the caster. Nothing
			// is spawned if the caster is gone.
			var effect = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Skills/recyclable_materials_effect", 2f) as RecyclableMaterialEffect;
			effect.cachedTransform.position = pos + 1f * Vector3.up;
			effect.fly_to(caster_object);
		}
	}

	public override void fake_use(List<Vector3> targets) {
		for (int i = 0; i < targets.Count; i++) {
			spawn_effect(targets[i], 1);
		}
	}
}
