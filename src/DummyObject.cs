/*
 * Temporary unit that casts one skill and then expires. CreateDummy places it on the field, then
 * sets its lifetime from the skill's "_duration" param, or 3 seconds when that param is absent;
 * outside replay mode, FixedUpdate destroys it once that time has passed. A live cast records two
 * replay events, and on playback the type-16 event recasts the skill at the recorded targets.
 */
using UnityEngine;
using System.Collections.Generic;

public class DummyObject : UnitBase {
	private float life_time;
	private bool _use_played;

	public override void load_prefab () {}

	public override void play_event (ReplayEvent ev) {
		sbyte type = ev.type;
		if (type != 16) {
			base.play_event(ev);
		} else {
			// _use_played stops a second cast if a type-16 event is played again.
			if (!_use_played) {
				use_skill(DataListBase<SkillsList, Baseclass>.get_by_id(ev.value_use_skill.skill_id).get_new_class_instance() as SkillBase,
					ev.value_use_skill.targets);
				_use_played = true;
			}
		}
	}

	public override void add_shadow() {}

	/// <summary>
	/// Replay-side cast: attaches the skill, then calls fake_use with the recorded targets; with an
	/// empty list the skill is attached but never used.
	/// </summary>
	public void use_skill(SkillBase skill, List<Vector3> targets) {
		skill.caster_object = this;
		skill.init();
		_skills.Add(skill);
		if (targets.Count > 0) {
			skill.fake_use(targets);
		}
	}

	public void use_skill(SkillBase skill, ObjectBase target = null) {
		if (!_replay_mode) {
			MonoSingleton<ReplayManager>.Instance.register_object_replay(this);
		}
		skill.caster_object = this;
		skill.init();
		_skills.Add(skill);
		if (!_replay_mode) {
			List<Vector3> targets = new List<Vector3>();
			if (target) {
				targets.Add(target.object_transform.position);
			} else {
				targets.Add(object_transform.position);
			}
			records_event(new ReplayEvent((sbyte)15, this));
			records_event(
				new ReplayEvent(
					(sbyte)16,
					new ReplayUseSkillEvent(skill.base_class.class_id, targets)
				)
			);
		}
	}

	protected override void FixedUpdate () {
		base.FixedUpdate();
		if ((!_replay_mode) && (life_time < Time.time)) {
			destroy();
		}
	}

	/// <summary>
	/// Stores an absolute expiry time, so setting 5 when Time.time is 10 gives 15.
	/// </summary>
	public float LifeTime {
		set {
			life_time = Time.time + value;
		}
	}

	public static DummyObject CreateDummy(Vector2 position, SkillBase skill) {
        DummyObject dummy = ObjectBase.class_baseclass_from_name("DummyObject").get_new_instance() as DummyObject;
		dummy.set_world_position(position.x, position.y);
		dummy.init();
		Config.field.add_unit_object(dummy, AddObjectDlag.FORCE_ADD);
		if (skill.base_class.get_param<System.Object>("_duration") != null) {
			dummy.LifeTime = float.Parse(skill.base_class.get_param<System.Object>("_duration").ToString());
		} else {
			dummy.LifeTime = 3.0f;
		}
		return dummy;
	}

    public override bool is_temp_object { get { return true; } }
}
