/*
 * A melee hero whose death plays out over time. die marks it dead, disables its AI and collider,
 * plays the die animation and broadcasts hero_died. process_dead then accumulates time, spawns an
 * undeploy effect once 3 s have passed and destroys the object from 4 s onward. Hitpoint changes
 * flow from HeroObjectAttributes to AttackManager as a lost-health fraction. Skills come from the
 * class's _skills map, gated by powerup level, and level is read lazily from HeroesManager.
 */
using UnityEngine;
using System.Collections;

public class HeroBase : MeleeUnitBase
{
	int _powerup_level;
	private bool _teleport_spawned = false;

	protected override void process_dead() 
	{
		if (is_dead) 
		{
			_die_timer += Time.deltaTime;
			// The first frame at or past 3 s spawns the effect. destroy is only reached on a later
			// frame, once the timer is at 4 or more.
			if(_die_timer >= 3.0f && !_teleport_spawned) 
			{
				_teleport_spawned = true;
				AutoDestroyEffect ef = (AutoDestroyEffect)MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/undeploy_effect", 2.0f);
				ef.cachedTransform.position = object_transform.position;
			}
			else if (_die_timer>=4.0f) 
			{
				destroy();
			}

			return;
		}
	}
	
	public int powerup_level
	{
		get{ return _powerup_level;}
		set{ _powerup_level = value;}
	}

	protected override void init_attributes()
	{
		// Subscribing here routes every hitpoint write to on_hitpoints.
		attributes = new HeroObjectAttributes();
		(attributes as HeroObjectAttributes).on_hitpoints_changed += this.on_hitpoints;
	}

	private void on_hitpoints()
	{
		// Example: 300 of 1000 hitpoints passes 0.7 to damage_hero.
		MonoSingleton<AttackManager>.Instance.damage_hero(this,(1.0f - attributes.hitpoints/attributes.max_hitpoints.value));
	}

	public override void die(ObjectBase killer)
	{
		is_dead = true;

		if(on_death != null)
			on_death();

		if(_ai != null)
			_ai.enabled = false;

		Collider _box_collider = GetComponent<Collider>();
		if(_box_collider)
			_box_collider.enabled = false;

		// Self-kills skip both the death sound and the destroy effect.
		if(killer!=this)
			play_death_sound();

		RemoveItemFromAllLists();
		deactivate();

		if(_animation_controler != null)
		{
			_animation_controler.play_die();
			_animation_controler.play_queued("death_idle");
		}

		Config.scene.global_dispatcher.dispatchEvent(new SimpleEvent("hero_died"));

		if(killer != this)
			play_destroy_effect();
	}

	public override void show_info_window()
	{
		Hashtable data = new Hashtable();
		data.Add("baseclass",base_class);
		data.Add("available",false);
		data.Add("heroitem",HeroesManager.player_hero_by_id(base_class.class_id,Config.is_player_user() ? 0 : 1));
		data.Add("player", Config.is_player_user() ? 0 : 1);
		data.Add("can_power_up",Config.is_player_user());
		GenericBaseDialog<HeroInfoDialog>.show_dialog(data);
	}
	
	protected override void load_skills()
	{
		// When Config.is_player_user() is true, no skills are loaded.
		if(Config.is_player_user())
			return;

		Hashtable map = base_class.get_param<Hashtable>("_skills");
		if(map == null)
			return;
		
		int level = this.level;
		foreach(DictionaryEntry entry in map)
		{
			// Each entry maps a skill name to the powerup level it needs. An entry valued 2 is
			// added once _powerup_level reaches 2.
			if((int)entry.Value <= _powerup_level)
			{
				SkillBase nwSkill = (SkillsList.get_by_name(entry.Key.ToString()).get_new_class_instance()) as SkillBase;
				nwSkill.caster_object = this;
				nwSkill.init();
				// A skill that reports empty after init is dropped rather than added.
				if(nwSkill.is_empty_skill())
				{
					continue;
				}
				_skills.Add(nwSkill);
			}
		}
	}
	
	public override int level
	{
		get
		{
			// -1 means not yet cached. The first read takes the hero item's Level for this id and
			// player, or 1 when there is no item.
			if(_level == -1)
			{
				HeroItem item = HeroesManager.player_hero_by_id(id,player);
				if(item != null)
				{
					_level = item.Level;
				}
				else
					_level = 1;
			}
			return _level;
		}
		set
		{
			int[] levels = base_class.get_param<int[]>("_levels");
			// Example: setting 7 with five entries in _levels stores 5.
			_level = Mathf.Min(value, levels.Length);
		}
	}

	protected override void play_replay_animation(ReplayEvent ev)
	{
		base.play_replay_animation(ev);

		ReplayAnimationEvent av = ev.value_anim;

		switch(av.type)
		{
			case ReplayAnimationEvent.TYPE_DIE:
			{
				// A replayed die animation also marks the hero dead, so process_dead runs its
				// timed cleanup in replays too.
				is_dead = true;
				break;
			}
		}
	}
}
