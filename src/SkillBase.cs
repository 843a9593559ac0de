/*
 * Holds the per-skill state a caster uses to choose a target, turn toward it, cast, and then apply
 * effects. The parameterless constructor reads every tuning value from the skill's data record,
 * which it looks up by runtime type name, and then builds the effect list. After that,
 * `can_start_cast` picks `skill_target`. `update` is polled to rotate, run the cast timer and call
 * `use_skill`, and `on_skill_used` starts the cooldown and clears the target. Trigger-driven
 * skills enter through `process_event` instead, and subclasses plug in behaviour through the empty
 * `add_effects` and `play_custom_effect` hooks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillBase
{
	/// <summary>
	/// Filled by init_effects; element 0 is also `_main_effect` and is the effect `can_start_cast`
	/// uses to judge candidates.
	/// </summary>
	public ISkillEffect[] _effects;

	protected ISkillEffect _main_effect;

	protected string _projectile_prefab_path;

	protected bool _spawn_projectiles;

	protected string _effect_prefab_path;

	protected bool _spawn_effect;

	/// <summary>
	/// Minimum number of objects the scan in `can_start_cast` must return; zero turns the check
	/// off.
	/// </summary>
	protected int _need_targets;

	protected float _countdown;

	/// <summary>
	/// Time.time at which the cooldown ends; it starts at zero, so the skill is ready at once.
	/// </summary>
	protected float _skill_timer;

	protected float _cast_timer;

	/// <summary>
	/// Zero while a cast is pending; once the cast fires it is set 0.2 s ahead, so `update` does
	/// not fire the same cast twice.
	/// </summary>
	protected float _cast_end_timer;

	protected float _casting_time;

	protected bool _casting;

	protected float _range;

	protected int _target;

	protected int _primary_target;

	protected float _primary_multiplier;

	/// <summary>
	/// Cap on targets hit per use; zero or less becomes int.MaxValue, meaning no cap.
	/// </summary>
	protected int _targets_count;

	protected bool _is_aura;

	private string _cast_sound;

	protected string _trigger;

	private bool _channeling;

	public bool rotate;

	public ObjectBase caster_object;

	protected ObjectBase skill_target;

	/// <summary>
	/// Used by `attributes` when there is no caster object, e.g. when building descriptions outside
	/// a battle.
	/// </summary>
	private ObjectAttributes _fake_attributes;

	private Baseclass _base_class;

	public ObjectAttributes attributes
	{
		get
		{
			return (!caster_object) ? _fake_attributes : caster_object.attributes;
		}
	}

	public ISkillEffect[] effects
	{
		get
		{
			return _effects;
		}
	}

	public Baseclass base_class
	{
		get
		{
			if (_base_class == null)
			{
				// Looked up by the runtime class name, so each subclass finds its own record; the
				// result is cached once non-null.
				_base_class = DataListBase<SkillsList, Baseclass>.get_by_name(GetType().Name);
			}
			return _base_class;
		}
	}

	public virtual int primary_target
	{
		get
		{
			return _primary_target;
		}
	}

	public virtual int target
	{
		get
		{
			return _target;
		}
	}

	public virtual float primary_multiplier
	{
		get
		{
			return _primary_multiplier;
		}
	}

	public virtual float range
	{
		get
		{
			return _range;
		}
	}

	public bool is_aura
	{
		get
		{
			return _is_aura;
		}
	}

	public bool can_start_cast
	{
		get
		{
			// Ready only after the cooldown. An already chosen `skill_target` is accepted without
			// rescanning. Otherwise the first valid object becomes the fallback, and the caster
			// AI's current target replaces it when it is in range and valid.
			if (_skill_timer < Time.time)
			{
				if (!skill_target)
				{
					ObjectBase objectBase = null;
					int num = 0;
					foreach (ObjectBase item in ObjectsInRadiusManager.objects_in_radius_target_mask(caster_object, _range, _target))
					{
						if (_effects[0].is_valid_target(item))
						{
							if (!objectBase)
							{
								objectBase = item;
							}
							if (caster_object.ai.current_target == item)
							{
								objectBase = item;
								if (_need_targets == 0)
								{
									break;
								}
							}
						}
						// Counts every object the scan returned, whether or not the effect
						// accepted it, up to the point the loop stopped.
						num++;
					}
					// Example: with _need_targets 3 and two objects in range, this returns false
					// even if a valid candidate was found.
					if (_need_targets > 0 && num < _need_targets)
					{
						return false;
					}
					// Storing the choice here is what `update` and `skill_targets` later rely on.
					if ((bool)objectBase)
					{
						skill_target = objectBase;
						return true;
					}
				}
				else
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Skips the data lookup and effect setup, so every field keeps its default value.
	/// </summary>
	public SkillBase(bool fake)
	{
	}

	public SkillBase()
	{
		_range = base_class.get_param<float>("_range");
		_target = base_class.get_param<int>("_target");
		_primary_target = base_class.get_param("_primary_target", 0);
		_primary_multiplier = base_class.get_param("_primary_multiplier", 1f);
		_targets_count = base_class.get_param<int>("_targets_count");
		_countdown = base_class.get_param<float>("_countdown");
		_is_aura = base_class.get_param<bool>("_aura");
		_need_targets = base_class.get_param<int>("_need_targets");
		rotate = base_class.get_param<bool>("_rotate");
		_cast_sound = base_class.get_param<string>("_cast_sound");
		_projectile_prefab_path = base_class.get_param<string>("_projectile_path");
		_effect_prefab_path = base_class.get_param<string>("_effect_path");
		// Only a null path disables spawning; any non-null string enables it.
		_spawn_projectiles = !(_projectile_prefab_path == null);
		_spawn_effect = !(_effect_prefab_path == null);
		_trigger = base_class.get_param<string>("_trigger");
		_skill_timer = (0f);
		// The cast time is floored at 0.35 s, so a data value of 0 becomes 0.35.
		_casting_time = Mathf.Max(base_class.get_param<float>("_casting_time"), 0.35f);
		_channeling = base_class.get_param("_channeling", false);
		// Auras, and any skill whose cooldown is at or below the reuse interval, get exactly
		// Config.SKILL_REUSE_INTERVAL as their cooldown.
		if (_is_aura || _countdown <= Config.SKILL_REUSE_INTERVAL)
		{
			_countdown = Config.SKILL_REUSE_INTERVAL;
		}
		if (_targets_count <= 0)
		{
			_targets_count = int.MaxValue;
		}
		// Runs last because it reads `_target`, `_is_aura` and `_effect_prefab_path`, which are
		// set above; `caster_object` is still null here, so no caster player is assigned.
		init_effects();
	}

	public void set_fake_attributes(Baseclass baseclass, int unit_current_level)
	{
		// `create_attributes` is virtual, so a subclass can supply its own attributes type before
		// the data is loaded into it.
		_fake_attributes = create_attributes();
		_fake_attributes.load_from_baseclass(baseclass, unit_current_level);
	}

	public void set_fake_attributes(ObjectAttributes attributes)
	{
		_fake_attributes = attributes;
	}

	protected virtual ObjectAttributes create_attributes()
	{
		return new ObjectAttributes();
	}

	public bool is_empty_skill()
	{
		// True when the data had no `_effects` entry or an empty array.
		return _main_effect == null;
	}

	protected virtual void init_effects()
	{
		if (base_class.get_param<ISkillEffect[]>("_effects") != null)
		{
			_effects = new ISkillEffect[base_class.get_param<ISkillEffect[]>("_effects").Length];
			for (int i = 0; i < base_class.get_param<ISkillEffect[]>("_effects").Length; i++)
			{
				// Each data entry is replaced by its `make_copy()` result, which is then
				// configured for this skill; the hash combines the class id and the index, for
				// example class 12, index 1 gives "effect_12_1".
				_effects[i] = base_class.get_param<ISkillEffect[]>("_effects")[i].make_copy();
				_effects[i].hash = "effect_" + base_class.class_id + "_" + i;
				// An effect with target 0 inherits the skill's target mask.
				if (_effects[i].target == 0)
				{
					_effects[i].target = _target;
				}
				if ((bool)caster_object)
				{
					_effects[i].caster_player = caster_object.player;
				}
				_effects[i].skill = this;
				if (_is_aura)
				{
					_effects[i].can_be_dispell = false;
				}
				// Aura effects last twice the reuse interval, which is also the aura's cooldown
				// set in the constructor, so an effect is still active when the aura fires again.
				_effects[i].duration = ((!_is_aura) ? _effects[i].duration : (Config.SKILL_REUSE_INTERVAL * 2f));
				// True when any of the lowest three bits of `_target` is set.
				_effects[i].is_positive = ((_target & 7) > 0);
				_effects[i].effect_prefab_path = _effect_prefab_path;
				_effects[i].update_value();
			}
			if (_effects.Length > 0)
			{
				_main_effect = _effects[0];
			}
		}
		else
		{
			_effects = new ISkillEffect[0];
		}
	}

	public virtual void init()
	{
	}

	/// <summary>
	/// Returns true once the sequence is over, meaning the target was lost or the cast fired, and
	/// false while still turning or casting. The three phases are turn, then cast timer, then use.
	/// </summary>
	public virtual bool update()
	{
		if (!skill_target || skill_target.is_dead)
		{
			caster_object.stop_cast_animation();
			_casting = false;
			return true;
		}
		if (_casting)
		{
			// Fires once, when the cast timer has expired and the end timer is still zero; with
			// force true the base `use_skill` always returns true.
			if (_cast_end_timer == 0f && _cast_timer < Time.time)
			{
				if (use_skill(true))
				{
					on_skill_used();
				}
				_cast_end_timer = (Time.time + 0.2f);
				caster_object.stop_cast_animation();
				_casting = false;
				return true;
			}
			return false;
		}
		Vector3 vector = skill_target.object_transform.position - caster_object.look_object.position;
		// Flattening the vertical component means only the horizontal heading is compared.
		vector.y = 0f;
		float num = 0f;
		if (vector != Vector3.zero)
		{
			Quaternion to = Quaternion.LookRotation(vector);
			num = Quaternion.Angle(to, caster_object.look_object.rotation);
		}
		// More than 5 degrees off: the caster turns and the cast is retried on a later call.
		if (Mathf.Abs(num) > 5f)
		{
			caster_object.look_at(skill_target);
			return false;
		}
		_cast_timer = (Time.time + _casting_time);
		_cast_end_timer = 0f;
		_casting = true;
		caster_object.play_cast_animation();
		return false;
	}

	protected void play_cast_sound()
	{
		if (!string.IsNullOrEmpty(_cast_sound))
		{
			MonoSingleton<SoundManager>.Instance.play(_cast_sound, caster_object.object_transform.position);
		}
	}

	/// <summary>
	/// Walks `skill_targets`, applies effects up to `_targets_count` objects, and collects their
	/// positions for the replay record.
	/// </summary>
	public virtual bool use_skill(bool force = false)
	{
		bool result = false;
		List<Vector3> list = new List<Vector3>();
		int num = 0;
		foreach (ObjectBase item in skill_targets(caster_object, _range, _target))
		{
			// When the main effect's target is 1 but the skill's is not, effects go on the caster
			// once and the loop ends; this needs at least one object to be yielded.
			if (_target != 1 && _main_effect.target == 1)
			{
				add_effects(caster_object);
				num++;
				result = true;
				break;
			}
			// Auras skip the validity check; the caster itself is only hit when bit 1 of `_target`
			// is set.
			if (item != null && (is_aura || _main_effect.is_valid_target(item)) && (!(item == caster_object) || (_target & 1) != 0))
			{
				add_effects(item);
				list.Add(item.object_transform.position);
				num++;
				result = true;
				if (num >= _targets_count)
				{
					break;
				}
			}
		}
		// Only non-aura uses that hit something, or were forced, are recorded.
		if ((result || force) && !_is_aura)
		{
			caster_object.records_event(new ReplayEvent(16, new ReplayUseSkillEvent(base_class.class_id, list)));
		}
		return (result || force) ? true : false;
	}

	/// <summary>
	/// Yields the current `skill_target` first when it is within range, then every other object in
	/// radius, without repeating it; the scan uses `caster_object`, `_range` and `_target`.
	/// </summary>
	protected virtual IEnumerable skill_targets(ObjectBase seacher, float radius, int target_mask = -1)
	{
		ObjectBase yielded_target = null;
		// Compares squared distances; for example, `_range` 5 means a squared distance of at most
		// 25.
		if ((bool)skill_target && ObjectBase.sqr_distance_to_target(caster_object.object_transform.position, skill_target) <= _range * _range)
		{
			yielded_target = skill_target;
			yield return skill_target;
		}
		foreach (ObjectBase item in ObjectsInRadiusManager.objects_in_radius_target_mask(caster_object, _range, _target))
		{
			if (yielded_target == null || item != yielded_target)
			{
				yield return item;
			}
		}
	}

	protected virtual void on_skill_used()
	{
		// Example: used at Time.time 10 with a countdown of 3, the skill is ready again after 13.
		_skill_timer = (Time.time + _countdown);
		play_cast_sound();
		play_custom_effect();
		skill_target = null;
	}

	/// <summary>
	/// Replays visuals only; it touches neither the cooldown nor the target, and effects go to
	/// positions only when a projectile path exists.
	/// </summary>
	public virtual void fake_use(List<Vector3> targets)
	{
		if (_spawn_projectiles)
		{
			for (int i = 0; i < targets.Count; i++)
			{
				add_effects(targets[i]);
			}
		}
		play_cast_sound();
		play_custom_effect();
	}

	protected virtual void play_custom_effect()
	{
	}

	protected virtual void add_effects(Vector3 target)
	{
	}

	protected virtual void add_effects(ObjectBase obj)
	{
	}

	public virtual bool process_event(string skill_event, object param = null)
	{
		// A channelled cast hit by damage is cancelled, but `on_skill_used` still starts the
		// cooldown and plays the sound.
		if (_casting && _channeling && skill_event == "damage_recieved")
		{
			_casting = false;
			skill_target = null;
			on_skill_used();
			return false;
		}
		if (_skill_timer > Time.time)
		{
			return false;
		}
		if (skill_event == _trigger)
		{
			// Rotating skills report the trigger as handled without using the skill here.
			if (rotate)
			{
				return true;
			}
			if (process_skill(param))
			{
				on_skill_used();
				return true;
			}
		}
		return false;
	}

	protected virtual bool process_skill(object param)
	{
		return use_skill();
	}

	/// <summary>
	/// Yields nothing in replay mode. A radius of at most 1 means only the given object is hit;
	/// otherwise the area around the position is scanned for the caster player's mask, and aura
	/// effects skip the validity check.
	/// </summary>
	public static IEnumerable<ObjectBase> get_targets_for_effect(ISkillEffect effect, ObjectBase target_object, Vector3 target_position)
	{
		if (Config.mode == StageMode.MODE_REPLAY)
		{
			yield break;
		}
		if (effect.radius <= 1f)
		{
			if ((bool)target_object)
			{
				yield return target_object;
			}
			yield break;
		}
		foreach (ObjectBase target in ObjectsInRadiusManager.objects_in_radius_target_mask(effect.caster_player, target_position, effect.radius, effect.target))
		{
			if ((effect.skill != null && effect.skill.is_aura) || effect.is_valid_target(target))
			{
				yield return target;
			}
		}
	}

	public virtual List<SkillDescriptionParameter> get_skill_description()
	{
		List<SkillDescriptionParameter> list = new List<SkillDescriptionParameter>();
		for (int i = 0; i < _effects.Length; i++)
		{
			_effects[i].add_effect_description(list);
		}
		// Ranges of 1 or less are treated as melee or self, and no range line is shown.
		if (_range > 1f)
		{
			list.Add(new SkillDescriptionParameter(LanguageManager.get_key((!_is_aura) ? "skill_dialog_range_use" : "skill_dialog_range_aura"), _range.ToString(), SkillDescriptionParameter.ParameterType.Netural));
		}
		// Only casts longer than 1 s are listed, so the 0.35 s floor never shows.
		if (_casting_time > 1f)
		{
			list.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_casting_time"), LanguageManager.get_key("seconds_medium", new object[1]
			{
				_casting_time.ToString()
			})));
		}
		return list;
	}

	public virtual bool can_use_at_point(float x, float y)
	{
		return Config.field.can_place_scroll(x, y);
	}

	public virtual void show_cant_use_here_text()
	{
	}
}
