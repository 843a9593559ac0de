/*
 * Base component for objects on the field: it holds grid position, attributes, timed effects and
 * skills, and runs combat, serialization and replay for subclasses to extend. Awake creates the
 * lists and attributes, and init must run once before FixedUpdate does anything; init loads
 * attributes, fills hitpoints and then loads skills through on_init. Each physics step,
 * FixedUpdate ticks effects, the casting skill, skill events, movement and AI, with each gated by
 * a Time.time deadline. hit applies dodge, shield and armor, then sends skill events to both sides
 * and may call die, which ends effects and removes the object from every list holding it. While
 * recording, events go to a ReplayObject, and in replay mode play_event repeats them instead of
 * running the simulation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectBase : MonoBehaviour, ILightListItem, IReplayable
{
	/// <summary>
	/// Grid coordinates kept as floats; x and y truncate them, and set_world_position fills them by
	/// dividing world units by Config.CELL_SIZE.
	/// </summary>
	protected float _x, _y;
	
	/// <summary>
	/// These equal int.MinValue and int.MinValue + 1.
	/// </summary>
	public const int FAKE_ID = -2147483648;
	public const int GHOST_ID = -2147483647;
	
	public Transform object_transform;
	
	/// <summary>
	/// Distinct powers of two, so several states can be combined in one bit mask.
	/// </summary>
	public static int STATE_BASH 		= 1;
	public static int STATE_SILENCE 	= 2;
	public static int STATE_INVISIBLE 	= 4;
	
	/// <summary>
	/// -1 means not loaded yet; the level and selected_skill_index getters fill these from
	/// UpgradesManager on first read.
	/// </summary>
	protected int _selected_skill_index = -1;
	protected int _level = -1;
	
	public Prefab prefab_class;

	public int side;
	public int id;
	/// <summary>
	/// Absolute server time; calced_end_time turns it into time remaining.
	/// </summary>
	private int _end_time;
	public int input;
	public string extra_input;
	public PInt output;
	public float progress;
	public int end_boost_time;
	
	public int _player;
	public SimpleDelegate on_death;
	
	public ObjectAttributes attributes;

	private bool _inited;
	
	/// <summary>
	/// Each timer holds a Time.time deadline: an action runs once Time.time passes it and the
	/// deadline is then pushed forward, so a timer left at 0 fires on the first check.
	/// </summary>
	protected float _fire_timer;
	protected float _bullet_timer;
	protected float _attack_sound_timer;
	private float _effect_timer;
	private float _tick_timer;
	private float _skill_timer;

	/// <summary>
	/// Set to -1 in Awake and refreshed by hit, heal and HP replay events; the health bar shows
	/// only within Config.HIDE_HEALTHBAR_CLDWN of this time.
	/// </summary>
	private float _lastTimeHit;
	
	/// <summary>
	/// Damage summed since the last show_damage call, kept apart for spell hits and all other hits,
	/// and cleared when shown as float text.
	/// </summary>
	private float _damage_taken;
	private float _damage_taken_magic;
	private float _damage_show_timer;
	

	/// <summary>
	/// Rebuilt by every tick_effects call as the OR of the matching flags of all current effects.
	/// </summary>
	public bool is_dead;
	public bool is_bashed;
	public bool is_silenced;
	public bool is_invisible;

	protected List<ISkillEffect> _effects;
	protected List<SkillBase> _skills;
	/// <summary>
	/// While set, FixedUpdate only advances this skill and skips ticks, skill events, movement and
	/// AI.
	/// </summary>
	protected SkillBase _active_skill;
	/// <summary>
	/// One buff plane at most; it is named with the hash of the effect that created it, so stacking
	/// and removal can match it.
	/// </summary>
	private AutoDestroyEffect _active_buff;

	/// <summary>
	/// priorities[0] is compared with a target's priority_tag to decide whether
	/// primary_damage_multiplier applies.
	/// </summary>
	public int[] priorities;
	public int priority_tag;
	public const int MASK_SELF = ObjectsInRadiusManager.TARGET_ME;
	
	private bool _show_health_bar;
	private Healthbar _health_bar;
	private Vector3 _health_bar_shift;

	protected Transform _skill_anchor;

	protected bool _replay_mode;

	protected ObjectTitle _title;
	protected ObjectMenu _current_menu;
	
	protected AIBase _ai;
	
	private Baseclass _base_class;
	
	private float _hp_event_timer;

	public virtual int x
	{
		get { return (int)_x; }
		set { _x = value; }
	}

	public virtual int y
	{
		get { return (int)_y; }
		set { _y = value; }
	}
	
	public virtual float xf
	{
		get { return _x; }
	}
	
	public virtual float yf
	{
		get { return _y; }
	}
	
	public int calced_end_time
	{
		// Time left, e.g. _end_time 1000 and server_time 940 give 60; it goes negative once the
		// time has passed.
		get { return _end_time - Config.scene.server_time; }
	}
	
	public int end_time
	{
		set { _end_time = value; }
		get { return _end_time; }
	}
	
	public AIBase ai
	{
		get { return _ai; }
	}
	
	/// <summary>
	/// Reads priorities from base_class, which is looked up by type name, so it works before init.
	/// The add_shadow subscription made here is removed in OnDestroy.
	/// </summary>
	public void Awake()
	{
		object_transform = this.transform;

		_effects = new List<ISkillEffect>(Config.MAX_EFFECTS);
		_skills = new List<SkillBase>(3);
		
		priorities = base_class.get_param<int[]>("_priorities");

		priority_tag = base_class.get_param<int>("_priority_tag");
		
		_lastTimeHit = -1;
		
		QualityManager.quality_changed += add_shadow;
		
		init_attributes();
	}

	protected virtual void init_attributes()
	{
		attributes = new ObjectAttributes();
	}
	
	public virtual int level
	{
		get
		{
			// Upgrade level is zero-based, so upgrade level 0 gives level 1; with no upgrade
			// record the level is 1. The result is cached until the setter changes it.
			if (_level == -1)
			{
				UserUpgrade upgrade = UpgradesManager.get_upgrade(base_class.upgrade_id, player);
				
				if (upgrade != null)
				{
					_level = (int)upgrade.level + 1;
				}
				else
				{
					_level = 1;
				}
			}
			
			return _level;
		}
		set
		{
			// The setter clamps to the upgrade's max_level, e.g. 7 with max_level 5 stores 5; with
			// no upgrade entry the value is stored unclamped.
			UpgradeBaseclass upgrade = DataListBase<SkillsList, UpgradeBaseclass>.get_by_id(base_class.upgrade_id);
			
			if (upgrade != null)
			{
				_level = Mathf.Min(value, upgrade.max_level);
			}
			else
			{
				_level = value;
			}
		}
	}
	
	public virtual int selected_skill_index
	{
		get
		{
			// If UpgradesManager returns -1, nothing is cached and the next read asks again.
			if (_selected_skill_index == -1)
			{
				_selected_skill_index = UpgradesManager.get_selected_skill_index(base_class.upgrade_id, player);
			}
			
			return _selected_skill_index;
		}
	}
	
	protected virtual void init_skill_anchor()
	{
		_skill_anchor = object_transform;
	}
	
	public virtual Transform skill_anchor
	{
		get { return _skill_anchor; }
	}
	
	protected virtual void load_skills()
	{
		// Player-user mode, preview and replay modes, and defender-side objects get no skills from
		// the config.
		if (Config.is_player_user())
		{
			return;
		}
		
		if (disable_skills || side != Config.SIDE_ATTACKER)
		{
			return;
		}

		// Maps each skill name to its required level.
		Hashtable skills = base_class.get_param<Hashtable>("_skills");

		if (skills == null)
		{
			return;
		}
		
		bool force_add_skills = TutorialManager.ForceAddSkills;
		
		int current_level = this.level;
		int loop_buff = -1;
		
		SortedDictionary<int, string> sorted_skill_names = new SortedDictionary<int, string>();

		foreach (DictionaryEntry skill_entry in skills)
		{
			// Keys are required levels, so the skills end up sorted by level; if two skills share
			// a level, the later entry replaces the earlier one.
			sorted_skill_names[(int)skill_entry.Value] = skill_entry.Key.ToString();
		}

		// Index of the last skill in sorted order; the tutorial's forced skill is the one at that
		// position.
		int skills_count = skills.Count - 1;
		
		foreach (KeyValuePair<int, string> kv in sorted_skill_names)
		{
			loop_buff++;
			
			// loop_buff is the skill's position in level order. Example: skills at levels 1, 3 and
			// 5 for an object of level 4 with selected index 1 load only the level-3 skill; index
			// 2 loads nothing, because level 5 is above 4.
			if ((force_add_skills && loop_buff == skills_count) ||
				(kv.Key <= current_level && loop_buff == this.selected_skill_index))
			{
				SkillBase skill = DataListBase<SkillsList, Baseclass>.get_by_name(kv.Value).get_new_class_instance() as SkillBase;
				
				skill.caster_object = this;
				skill.init();
				
				// The skill is initialised before this check, but an empty skill is never stored.
				if (skill.is_empty_skill())
				{
					continue;
				}
				
				_skills.Add(skill);
			}
		}
		
		// Sent only after all chosen skills are added, so each of them receives it; tick_effects
		// then refreshes the bash, silence and invisible flags.
		dispatch_skill_event("birth");
		
		tick_effects();
	}
	
	/// <summary>
	/// Matches by hash, not by reference, so a different instance of the same effect counts as
	/// present.
	/// </summary>
	public bool has_effect(ISkillEffect new_effect)
	{
		foreach (ISkillEffect effect in _effects)
		{		
			if (effect.hash == new_effect.hash)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public void add_effect(ISkillEffect new_effect)
	{
		// The instant part always runs first; purely instant effects are never stored.
		new_effect.process_instant_effect(this);
		
		if (new_effect.is_instant)
		{
			return;
		}
		
		new_effect.obj = this;
		
		foreach (ISkillEffect effect in _effects)
		{		
			// An effect with the same hash is stacked into the stored one and the new instance is
			// dropped; the buff plane timer restarts only if that effect owns the plane.
			if (effect.hash == new_effect.hash){
				effect.stack_effect(new_effect);
				
				if (_active_buff && _active_buff.name == effect.hash)
				{
					_active_buff.reset_timer();
				}
			
				return;
			}
		}
		
		// Only the first stored effect with a prefab path gets a plane while none is active.
		if (!_active_buff && !string.IsNullOrEmpty(new_effect.effect_prefab_path))
		{
			_active_buff = SkillBuffManager.get_buff_plane(new_effect.effect_prefab_path, new_effect.duration);
			
			_active_buff.name = new_effect.hash;
			
			_active_buff.cachedTransform.parent = object_transform;
			// Uses _health_bar_shift, which init sets; before init it is the zero vector.
			_active_buff.cachedTransform.localPosition = _health_bar_shift;
		}
		
		_effects.Add(new_effect);
		
		new_effect.start_effect();
		
		// Needed so bonuses from the new effect show up in attributes at once.
		recalc_attributes();
	}

	public IEnumerable<ISkillEffect> effects()
	{
		// Walks backwards so an effect removing itself during a tick doesn't shift the ones still
		// to visit, and stops as soon as the object dies mid-loop.
		for (int i = _effects.Count - 1; i >= 0 && !is_dead; i--)
		{
			yield return _effects[i];
		}
	}
	
	public IEnumerable skills()
	{
		for (int i = 0; i < _skills.Count; i++)
		{
			yield return _skills[i];
		}
	}
	
	public virtual void remove_effect(ISkillEffect effect)
	{
		// Removing an unknown effect does nothing, so end_effect runs at most once for each
		// removal.
		if (_effects.Contains(effect))
		{
			_effects.Remove(effect);
			
			effect.end_effect();
			
			if (_active_buff && _active_buff.name == effect.hash)
			{
				_active_buff.destroy();
			}
			
			recalc_attributes();
		}
	}
	
	protected virtual void tick()
	{
		if (_title)
		{
			_title.refresh();
		}
	}
	
	protected void tick_effects()
	{
		// Flags are cleared first, so an effect that expired or was removed no longer keeps its
		// state.
		is_bashed = false;
		is_silenced = false;
		is_invisible = false;

		foreach (ISkillEffect effect in effects())
		{		
			effect.tick(this);
			
			is_bashed = is_bashed || effect.is_bash;
			is_silenced = is_silenced || effect.is_silince;
			is_invisible = is_invisible || effect.is_invisible;
		}
	}
	
	public virtual void on_skill_used()
	{
		// Gives a 0.2 s lockout that attack and the skill tick in FixedUpdate both respect.
		_fire_timer = Time.time + .2f;
	}
	
	protected void LateUpdate()
	{
		if (_show_health_bar && !is_dead)
		{
			if (_health_bar == null)
			{
				// Created lazily on the first frame the bar should show, and colored once at
				// creation.
				_health_bar = Config.gui_manager.create_health_bar();
				
				update_healthbar_color();
			}
			
			// World point above the object to screen pixels, scaled to GUI units, then divided by
			// the container scale to get a local position.
			Vector2 sp = Camera.main.WorldToScreenPoint(object_transform.position + _health_bar_shift) * Config.gui_manager.current_scale;
			
			Vector3 scale = Config.gui_manager.game_container.localScale;
			
			Vector3 pos = new Vector3(sp.x / scale.x, sp.y / scale.y, 0);
			
			_health_bar.cached_transform.localPosition = pos;
			
			// E.g. 30 of 120 hitpoints gives 0.25.
			float fill = attributes.hitpoints / attributes.max_hitpoints.value;
			
			_health_bar.fill = fill;
			
			// While the bar is visible, the HP fraction is recorded at most every 0.25 s.
			if (_hp_event_timer < Time.time)
			{
				records_event(new ReplayEvent(ReplayEvent.TYPE_HP_CHANGE, fill));
				
				_hp_event_timer = Time.time + 0.25f;
			}
		}
		else if (_health_bar)
		{
			GameObject.Destroy(_health_bar.gameObject);
			
			_health_bar = null;
		}
	}
	
	protected virtual void update_healthbar_color()
	{
        if (_health_bar != null)
            _health_bar.bar.color = healthbar_color;
	}
	
	protected virtual Color healthbar_color
	{
		// Player 0 gets magenta and every other player red.
		get{ return _player == 0 ? Color.magenta : Color.red; }
	}
	
	protected void show_damage()
	{
		// This early return leaves the accumulators uncleared, so damage keeps adding up until
		// text is allowed again.
		if (TutorialManager.is_first_war_task || SettingsManager.show_damage_float_text == false)
		{
			return;
		}
		
		if (_damage_taken > 0)
		{
			// Format "0" rounds to a whole number, so 12.6 shows as -13.
			string text = "-" + _damage_taken.ToString("0");
			Color color = _player == 0 ? Color.red : Color.white;
			
			Config.gui_manager.spawn_float_text_world(text, object_transform.position + _health_bar_shift, color, 16);
			
			_damage_taken = 0;
			
			// Recorded events carry white or yellow whatever the player, while the live text uses
			// red for player 0.
			records_event(new ReplayEvent(ReplayEvent.TYPE_FLOAT_TEXT, new FloatTextEvent(text, Color.white.GetIntColor())));
		}
		
		if (_damage_taken_magic > 0)
		{
			string text = "-" + _damage_taken_magic.ToString("0");
			Color color = _player == 0 ? Color.red : Color.yellow;
			
			Config.gui_manager.spawn_float_text_world(text, object_transform.position + _health_bar_shift, color, 16);
			
			_damage_taken_magic = 0;
			
			records_event(new ReplayEvent(ReplayEvent.TYPE_FLOAT_TEXT, new FloatTextEvent(text, Color.yellow.GetIntColor())));
		}
	}
	
	protected virtual void FixedUpdate()
	{
		if (!_inited)
		{
			return;
		}
		
		// Visibility is worked out even for dead or replayed objects, so the bar hides once the
		// cooldown passes.
		if (attributes.hitpoints < attributes.max_hitpoints.value && _lastTimeHit + Config.HIDE_HEALTHBAR_CLDWN > Time.time)
		{
			_show_health_bar = !TutorialManager.is_first_war_task;
		}
		else
		{
			_show_health_bar = false;
		}
		
		if (is_dead)
		{
			process_dead();
			
			return;
		}
			
		// In replay mode, state changes only through play_event, so nothing below runs.
		if (_replay_mode)
		{
			return;
		}
		
		if (_damage_show_timer < Time.time)
		{
			show_damage();
			
			_damage_show_timer = Time.time + Config.DMG_SHOW_INTERVAL;
		}
		
		// After effects tick, a buff plane marked inactive is destroyed and released so another
		// effect can claim one.
		if (_effect_timer < Time.time)
		{
			tick_effects();
			
			_effect_timer = Time.time + Config.EFFECT_UPDATE_INTERVAL;
			
			if (_active_buff && _active_buff.inactive){
				_active_buff.destroy();
				
				_active_buff = null;
			}
		}
		
		if (is_bashed)
		{
			return;
		}
		
		if (_active_skill != null)
		{
			// update returning true means the cast is finished; the skill then gets a final tick
			// event and the object is free to act again.
			if (_active_skill.update())
			{
				_active_skill.process_event("tick");
				
				_active_skill = null;
			}
			
			return;
		}
		
		if (_tick_timer < Time.time)
		{
			// tick runs only in player-user mode, but the timer advances in every mode.
			if (Config.is_player_user())
			{
				tick();
			}
			
			_tick_timer = Time.time + Config.TICK_UPDATE_INTERVAL;
		}
		
		// The deadline advances even when the current user isn't attacking, so skill ticks keep
		// the SKILL_REUSE_INTERVAL spacing.
		if (!is_silenced && _fire_timer <= Time.time && _skill_timer < Time.time)
		{
			if (Config.current_user.attacking)
			{	
				dispatch_skill_event("tick");
			}
			
			_skill_timer = Time.time + Config.SKILL_REUSE_INTERVAL;
		}
		
		process_move();
		
		if (_ai != null)
		{
			_ai.FixedUpdate();
		}
	}
	
	protected virtual void process_dead()
	{
	}
	
	protected virtual void process_move()
	{
	}
	
	public virtual string get_status_text()
	{
		return string.Empty;
	}
	
	/// <summary>
	/// Runs once. Attributes are recalculated before hitpoints are filled, because
	/// max_hitpoints.value comes from recalc.
	/// </summary>
	public virtual void init()
	{
		if (!_inited)
		{
			_inited = true;
			
			// Infinite deadlines mean no bullet or attack sound is pending until attack sets them.
			_bullet_timer = float.PositiveInfinity;
			_attack_sound_timer = float.PositiveInfinity;
			
			update_position();
			
			attributes.load_from_obj(this);
			attributes.recalc();
			attributes.hitpoints = attributes.max_hitpoints.value;
			
			is_dead = false;
	
			_health_bar_shift = Vector3.up * base_class.object_height;
			
			on_init();
		}
	}
	
	public Vector3 health_bar_shift
	{
		get { return _health_bar_shift; }
	}
	
	public virtual int width
	{
		get { return 1; }
	}
	
	public virtual int height
	{
		get { return 1; }
	}
	
	
	public virtual void on_init()
	{
		load_skills();
	}
	
	public virtual int player
	{
		get
		{
			return _player;
		}
		set
		{
			_player = value;
			
			// _player indexes PLAYER_LAYERS, so it must be in range; player 0 becomes the attacker
			// side and every other player the defender side.
			gameObject.layer = Config.PLAYER_LAYERS[_player];
			
			side = _player == 0 ? Config.SIDE_ATTACKER : Config.SIDE_DEFENDER;
		}
	}
	
	public virtual void recalc_attributes()
	{
		// Bonuses are reset and reapplied from every effect, so repeated calls never add them
		// twice.
		attributes.reset_bonuses();
		
		foreach (ISkillEffect effect in _effects)
		{
			effect.apply_bonuses(this);
		}
		
		attributes.recalc();
	}
	
	public virtual void heal(float amount)
	{
		// Counts as a hit for health-bar display; hitpoints are not clamped here.
		_lastTimeHit = Time.time;
		
		attributes.hitpoints += amount;
	}
	
	public virtual void hit(HitInfo hit_info)
	{
		if (is_dead)
		{
			return;
		}
		
		// The first effect that reports a dodge cancels the whole hit, including skill events and
		// the hit time.
		for (int i = 0; i < _effects.Count; ++i)
		{
			if (_effects[i].affect_dodge(hit_info))
			{
				return;
			}
		}
		
		_lastTimeHit = Time.time;

		var damage = hit_info.damage;
		
		if (attributes.shield > 0)
		{
			// The shield absorbs min(damage, shield): 50 damage on a 20 shield uses 20 and leaves
			// 30; 10 damage on a 20 shield uses 10 and leaves a 10 shield and 0 damage.
			float applied_shield = damage - Mathf.Max(0, damage - attributes.shield);

			attributes.shield -= applied_shield;
			
			damage -= applied_shield;
			
			spawn_shield_effect();
		}
		
		// Applied after the shield. Example for ANTI_ARMOR_TURRET with armor_coef 0.8: 1 + 0.2 *
		// 13 = 3.6 times the damage. Types not listed here, including SPELL, are not scaled.
		if (hit_info.damage_type == DamageType.NORMAL)
		{	
			damage *= attributes.armor_coef;
		}
		else if (hit_info.damage_type == DamageType.ANTI_ARMOR_MINE)
		{
			damage *= Mathf.Pow(attributes.armor.value, 1.6f);
		}
		else if (hit_info.damage_type == DamageType.ANTI_ARMOR_TURRET)
		{
			damage *= 1 + (1 - attributes.armor_coef) * 13f;
		}
		
		if (damage > 0)
		{
			attributes.hitpoints -= damage;
			
			if (hit_info.damage_type == DamageType.SPELL)
			{
				_damage_taken_magic += damage;
			}
			else
			{
				_damage_taken += damage;
			}
			
			dispatch_skill_event("damage_recieved", damage);
		}
		
		ObjectBase attacker = hit_info.attacker;

		// The killer hears about the kill before die runs; UnitBase targets use a separate event
		// name.
		if (attributes.hitpoints <= 0) {
			if (attacker) {
				if (this is UnitBase)
					attacker.dispatch_skill_event("target_unit_killed", this);
				else
					attacker.dispatch_skill_event("target_killed", this);
			}

			die(attacker);
		}
		else
		{
			// Also sent when the shield absorbed all the damage, since it depends only on the
			// target surviving.
			if (attacker)
			{
				attacker.dispatch_skill_event("success_attack", this);
			}
			
			if (_ai != null)
			{
				_ai.on_attacked(hit_info);
			}
		}
	}
	
	public bool dispatch_skill_event(string skill_event, object param = null)
	{
		bool processed = false;
		
		// Every skill gets the event; the first one that handles it, rotates and can start casting
		// becomes the active skill, and later ones are only told.
		foreach (SkillBase skill in _skills)
		{
			if (skill.process_event(skill_event, param))
			{
				processed = true;
				
				if (skill.rotate && _active_skill == null && skill.can_start_cast)
				{
					_active_skill = skill;
					
					play_idle_animation();
					
					on_skill_used();
				}
			}
		}
		
		return processed;
	}
	
	public virtual void play_on_hit_effect(ObjectBase attacker)
	{
		AutoDestroyEffect effect = MonoSingleton<EffectsManager>.Instance.spawn_effect(attacker.base_class.get_param<string>("_target_hit_effect"), 1);

		// Random point within a quarter of the object's width in world units, with y mirrored so
		// the effect is never below the center.
		Vector3 randomPos = UnityEngine.Random.onUnitSphere * width * Config.CELL_SIZE * .25f;
		if (randomPos.y < 0) randomPos.y = -randomPos.y;
		
		effect.cachedTransform.localPosition = object_transform.position + randomPos;
	}

	public virtual void play_destroy_effect()
	{
	}
	
	public void spawn_float_text(string text, Color color)
	{
		GameObject go = ResourcesManager.GetInstatinatedPrefab("Prefubs/Misc/float_text");
		
		go.transform.position = object_transform.position + Vector3.up * Config.CELL_SIZE;
		
		TextMesh mesh = go.GetComponent<TextMesh>();
		
		mesh.text = text;
		
		// Red leaves the prefab's own material color unchanged.
		if (color != Color.red)
		{
			go.renderer.material.SetColor("_Color", color);
		}
	}
	
	public void suicide()
	{
		die(this);
	}
	
	/// <summary>
	/// Order: the flag first, so effects() and hit stop at once; then callbacks and the death
	/// event; then teardown, ending with list removal and deactivate.
	/// </summary>
	public virtual void die(ObjectBase killer)
	{
		is_dead = true;

		if(on_death != null) on_death();
		
		dispatch_skill_event("death", killer);
		
		if (_ai != null)
		{
			_ai.enabled = false;
		}

		if (object_transform)
		{
			Collider collider = GetComponent<Collider>();

			if (collider)
			{
				collider.enabled = false;
			}
		}

		_show_health_bar = false;
		
		if (_health_bar)
		{
			GameObject.Destroy(_health_bar.gameObject);
		}

		// Suicide (killer == this) skips the death sound, destroy effect and pending damage text.
		if (killer != this)
		{
			play_death_sound();
			
			play_destroy_effect();
			
			show_damage();
		}

		for (int i = 0; i < _effects.Count; i++)
		{
			_effects[i].end_effect();
		}

		_effects.Clear();
		
		RemoveItemFromAllLists();
		
		deactivate();
	}
	
	
	public virtual int object_mask(int caster_player)
	{
		return 0;
	}
	
	public virtual float attack_delay
	{
		get
		{
			return 0.4f;
		}
	}
	
	public virtual float attack_sound_delay
	{
		get
		{
			return attack_delay;
		}
	}
	
	public virtual void attack(Vector3 targetPosition, int mask)
	{
	}
	
	public virtual void attack(ObjectBase target)
	{		
		// No base damage or a skill being cast means no attack at all.
		if (attributes.damage.base_value == 0 || _active_skill != null)
		{
			return;
		}
		
		if (_fire_timer <= Time.time)
		{
			// A skill that handles start_attack replaces the normal shot for this cycle.
			if (dispatch_skill_event("start_attack", target))
			{
				on_skill_used();
				
				return;
			}

			start_attack_animation();
			
			// E.g. attack_rate 2 and attack_delay 0.4: the next shot is allowed after 0.5 s and
			// the bullet lands 0.2 s in. attack must be called every frame for these deadlines to
			// fire.
			_fire_timer = Time.time + 1 / attributes.attack_rate.value;

			_bullet_timer = Time.time + attack_delay / attributes.attack_rate.value;

			_attack_sound_timer = Time.time + attack_sound_delay / attributes.attack_rate.value;
		}

		if (_attack_sound_timer <= Time.time)
		{
			// Set to infinity so the sound plays once per shot.
			_attack_sound_timer = float.PositiveInfinity;
			
			if (object_transform)
			{
				//play sound
				records_event(new ReplayEvent(ReplayEvent.TYPE_ATTACK_SOUND));
				
				play_attack_sound();
			}
		}

		if (_bullet_timer <= Time.time)
		{
			_bullet_timer = float.PositiveInfinity;
			
			if (target != null)
			{
				records_event(new ReplayEvent(ReplayEvent.TYPE_SPAWN_BULLET, target.object_transform.position));
				
				spawn_bullet(target);
			}
		}

		look_at(target);
	}
	
	public virtual void play_death_sound()
	{
	}

	public virtual void play_attack_sound()
	{
	}
	
	public virtual void play_deploy_sound()
	{
		records_event(new ReplayEvent(ReplayEvent.TYPE_DEPLOY_SOUND));
	}
	
	public virtual void stop_attack()
	{
		// MaxValue makes is_attack_in_progress false until the next shot.
		_bullet_timer = float.MaxValue;
		_attack_sound_timer = float.MaxValue;
	}
	
	protected virtual ProjectileBase spawn_bullet(ObjectBase target)
	{
		return spawn_bullet(target, Vector3.zero, DamageType.NORMAL);
	}
	
	protected virtual float get_result_damage(ObjectBase target)
	{
		float dmg = attributes.damage.value;
		
		// Effects change damage one after another in list order, so each sees the value left by
		// the one before.
		for (var i = 0; i < _effects.Count; ++i)
		{
			dmg = _effects[i].affect_damage(dmg, target);
		}
		
		return dmg;
	}
	
	protected virtual ProjectileBase spawn_bullet(ObjectBase target, Vector3 fake_target, DamageType dt = DamageType.NORMAL)
	{
		// Replay playback passes a null target, so replayed bullets do nothing in this base
		// version.
		if (!target)
		{
			return null;
		}
		
		float dmg = get_result_damage(target);
		
		// No projectile is made; the damage lands at once and null is returned.
		if (attributes.attack_aoe.value == 0)
		{
			float primary_multiplier = (priorities[0] != target.priority_tag) ? 1 : attributes.primary_damage_multiplier;
			
			target.hit(HitInfo.create(this, primary_multiplier * dmg, dt, HitType.DIRECT));
		}
		else
		{
			// Hits every object on the target's player layer within the aoe radius around the
			// target, so the target itself counts only if the query returns it.
			ObjectBase[] targets = ObjectsInRadiusManager.objects_in_radius_physics_mask(target.object_transform.position, 
				attributes.attack_aoe.value, 1 << Config.PLAYER_LAYERS[target.player]);
			
			foreach (ObjectBase tg in targets)
			{
				float primary_multiplier = (priorities[0] != tg.priority_tag) ? 1 : attributes.primary_damage_multiplier;
				
				tg.hit(HitInfo.create(this, primary_multiplier * dmg, dt, HitType.AOE));
			}
		}
		
		return null;
	}
	
	protected virtual void start_attack_animation()
	{
	}
	
	public virtual void play_cast_animation()
	{
	}
	
	public virtual void stop_cast_animation()
	{
	}
	
	public virtual void play_idle_animation()
	{
	}
	
	public virtual void look_at(Vector3 targetPosition)
	{
	}
	
	public virtual void look_at(ObjectBase target)
	{
	}
	
	public virtual void on_select(BaseTool tool)
	{
		MaterialsManager.select_object(this);
		
		// The title is created here and refreshed in tick; on_deselect destroys it.
		_title = Config.gui_manager.add_title_for_object(this);
	}
	
	public virtual void on_deselect(BaseTool tool)
	{
		MaterialsManager.unselect_object(this);
		
		if (_title)
		{
			GameObject.Destroy(_title.gameObject);
		}
	}
	
	public virtual void on_remove()
	{
	}
	
	public virtual bool execute_tool()
	{
		return true;
	}
	
	public virtual bool execute_view_tool()
	{
		return true;
	}
	
	public virtual bool execute_editor_tool()
	{
		return true;
	}	
	
	public virtual bool disable_ai
	{
		get
		{
			return false;
		}
	}

	public virtual void stop(bool play_idle = true)
	{
	}

	public virtual bool is_moving
	{
		get
		{
			return false;
		}
	}
	
	public virtual bool is_building
	{
		get
		{
			return false;
		}
	}
	
	public virtual bool is_turret
	{
		get
		{
			return false;
		}
	}
	
	public virtual bool is_wall
	{
		get
		{
			return false;
		}
	}
	
	public virtual bool is_decor
	{
		get
		{
			return false;
		}
	}
	
	public virtual bool is_natural
	{
		get
		{
			return is_decor;
		}
	}
	
	public virtual bool is_bonus
	{
		get
		{
			return false;
		}
	}
	
	public virtual bool is_temp_object
	{
		get
		{
			return false;
		}
	}
	
	public virtual Vector3 model_center
	{
		get
		{
			return object_transform.position + Vector3.up * 2.5f;
		}
	}

	protected Transform _prefab = null;
	
	
	public Transform prefab
	{
		get
		{
			return _prefab;
		}
	}
	
	public virtual Transform look_object
	{
		get
		{
			return object_transform;
		}
	}
	
	public virtual void load_prefab()
	{
		// Instantiated only once; later calls just re-parent and reposition it.
		if (_prefab == null)
		{
			GameObject go = ResourcesManager.GetInstatinatedPrefab(prefab_path);
			
			if (!go)
			{
				// If the prefab is missing, a cube is used and given a new Prefab component.
				_prefab = GameObject.CreatePrimitive(PrimitiveType.Cube).transform;
				
				_prefab.renderer.enabled = true;
				
				prefab_class = _prefab.gameObject.AddComponent<Prefab>();
			}
			else
			{
				_prefab = go.transform;

				Prefab pr = go.GetComponent<Prefab>();

				prefab_class = pr;
				
				if (pr != null)
					pr.on_load = on_materials_loaded;
			}

			float scale = base_class.scale;
			
			// Multiplies, so a prefab with scale 2 and base scale 1.5 ends at 3.
			_prefab.localScale = _prefab.localScale * scale;

			on_prefab_loaded();
			
			add_shadow();
		}
		
		// The local rotation is saved and put back after re-parenting.
		Quaternion local_rotation = _prefab.localRotation;
		
		_prefab.parent = transform;
		_prefab.localPosition = Vector3.zero;
		_prefab.localRotation = local_rotation;
		
		update_position();
	}
	
	public virtual void update_position()
	{
	}
	
	public virtual Bounds bounds
	{
		get
		{
			return new Bounds();
		}
	}
	
	public virtual void on_prefab_loaded()
	{
		init_skill_anchor();
	}
	
	public virtual void on_materials_loaded()
	{
	}
	
	public Baseclass base_class
	{
		get
		{
			if (_base_class == null)
			{
				// Looked up by the runtime class name, so a subclass needs an ObjectsList entry of
				// the same name.
				_base_class = class_baseclass_from_name(GetType().Name);
			}
			
			return _base_class;
		}
	}
	
	public string prefab_path
	{
		get
		{
			return base_class.prefab_path;
		}
	}
	
	public static Baseclass class_level_baseclass(Baseclass bc, int level)
	{
		string name = bc.item_name;
		
		// Strips any "Level" suffix first: "GunLevel3" with level 2 gives "GunLevel2", and with
		// level 1 gives "Gun".
		if (name.Contains("Level"))
		{
			name = name.Substring(0, name.IndexOf("Level"));
		}

		if (level > 1)
		{
			return class_baseclass_from_name(name + "Level" + level);	
		}
		
		return class_baseclass_from_name(name);
	}
	
	public static Baseclass class_baseclass_from_name(string name)
	{
		return DataListBase<ObjectsList, Baseclass>.get_by_name(name);
	}
	
	public static float sqr_distance_to_target(Vector3 source, ObjectBase target)
	{
		float d;
		
		// Buildings measure to their bounds, which gives 0 when the point is inside.
		if (target.is_building)
		{
			d = target.bounds.SqrDistance(source);
		}
		else
		{
			d = (target.object_transform.position - source).sqrMagnitude;
		}
		
		// Subtracting 1 lets a result be negative for points very close to or inside a building.
		return d - 1f;
	}
	
	public virtual void add_shadow()
	{
	}
	
	public virtual void add_minimap()
	{
	}
	
	public virtual Hashtable to_json_data()
	{
		Hashtable json_data = new Hashtable();
		// Carries end_time but not player; to_hash carries player but not end_time.
		json_data["class"] = base_class.item_name;
		json_data["x"] = x;
		json_data["y"] = y;
		json_data["id"] = id;
		json_data["output"] = (int)output;
		json_data["input"] = input;
		json_data["end_time"] = _end_time;
		
		if (!string.IsNullOrEmpty(extra_input))
		{
			json_data["extra_input"] = extra_input;
		}

		json_data["end_boost_time"] = end_boost_time;

		return json_data;
	}
	
	public virtual Hashtable to_hash()
	{
		Hashtable json_data = new Hashtable();
		json_data["class"] = base_class.item_name;
		json_data["x"] = x;
		json_data["y"] = y;
		json_data["player"] = player;
		json_data["id"] = id;
		json_data["output"] = (int)output;
		json_data["input"] = input;
		
		if (!string.IsNullOrEmpty(extra_input))
		{
			json_data["extra_input"] = extra_input;
		}

		json_data["end_boost_time"] = end_boost_time;
		
		return json_data;
	}
	
	public virtual void from_json_data(Hashtable data)
	{
		// Each value is parsed from its string form, so both boxed ints and numeric strings are
		// accepted.
		var x = int.Parse(data["x"].ToString());
		var y = int.Parse(data["y"].ToString());
		_x = x;
		_y = y;
		
		update_position();
		
		if (data.ContainsKey("player"))
			player = int.Parse(data["player"].ToString());
		else
			player = 1;
		
		// id and end_time keep their current values when absent, while the other fields reset to
		// defaults.
		if (data.ContainsKey("id"))
		{
			id = int.Parse(data["id"].ToString());
		}
		
		if (data.ContainsKey("end_time"))
		{
			_end_time = int.Parse(data["end_time"].ToString());
		}
			
		if (data.ContainsKey("output"))
		{
			output = int.Parse(data["output"].ToString());
		}
		else
		{
			output = 0;
		}
		
		if (data.ContainsKey("input"))
		{
			input = int.Parse(data["input"].ToString());
		}
		else
		{
			input = 0;
		}
		
		if (data.ContainsKey("extra_input"))
		{
			extra_input = data["extra_input"].ToString();
		}
		else
		{
			extra_input = string.Empty;
		}
		
		if (data.ContainsKey("end_boost_time"))
		{
			end_boost_time = int.Parse(data["end_boost_time"].ToString());
		}
		else
		{
			end_boost_time = 0;
		}
		
		if (Config.is_player_user())
		{
			// Zeroing the deadline makes tick run on the next FixedUpdate.
			_tick_timer = 0;
		}
	}

	public virtual void deactivate()
	{
		if (_health_bar)
		{
			GameObject.Destroy(_health_bar.gameObject);
			
			_show_health_bar = false;
		}
		
		if (_active_buff)
		{
			_active_buff.destroy();
		}
	}
	
	public void OnDestroy()
	{
		if (_ai != null)
		{
			_ai.enabled = false;
		}
		
		if (_active_buff && _active_buff.cachedTransform)
		{
			_active_buff.destroy();
		}
		
		// Pairs with the subscription in Awake, so a destroyed object gets no more quality
		// callbacks.
		QualityManager.quality_changed -= add_shadow;
	}
	
	protected virtual void OnDisable()
	{
	}
	
	/// <summary>
	/// Created on first use; holds the list nodes that hold this object.
	/// </summary>
	private List<ILightListNode> _container_nodes;
	
	public void AddItemToList(ILightListNode node)
	{
		if (_container_nodes == null)
		{
			_container_nodes = new List<ILightListNode>();	
		}
		
		_container_nodes.Add(node);
	}
	
	public void RemoveItemFromAllLists()
	{
		if (_container_nodes == null)
		{
			return;
		}
		
		// Goes backwards because entries are removed while iterating.
		for (int i = _container_nodes.Count - 1; i >= 0; --i)
		{
			if (_container_nodes[i] != null)
			{
				_container_nodes[i].RemoveNodeFromList();
			}
			
			_container_nodes.RemoveAt(i);
		}

		// Reached only if the object was ever added to a list.
		Config.object_manager.on_removed_units(this);
	}
	
	public void RemoveNodeLinkFromItem(ILightListNode node)
	{
		if (_container_nodes != null)
		{
			_container_nodes.Remove(node);
		}
	}
	
	protected GameObject _range_highlight;
	protected GameObject _safety_range_highlight;
	private GameObject _agr_highlight;
	private GameObject _skill_highlight;
	
	public virtual void on_over(BaseTool tool)
	{
		// Old range rings are destroyed before new ones are made.
		if (_range_highlight != null)
		{
			DestroyImmediate(_range_highlight);
		}
		
		if (_safety_range_highlight != null)
		{
			DestroyImmediate(_safety_range_highlight);
		}

		// Rings show only for radii above one cell and are scaled to diameter: range 6 gives a
		// ring 12 wide.
		if (attributes.range.value > Config.CELL_SIZE)
		{
			_range_highlight = ResourcesManager.GetInstatinatedPrefab("Prefubs/Misc/object_radius");
			
			_range_highlight.transform.parent = transform;
			_range_highlight.transform.localPosition = Vector3.zero;
			_range_highlight.transform.localScale = new Vector3(
				attributes.range.value * 2f, 1f, attributes.range.value * 2f);
		}
		
		if (attributes.safety_range.value > Config.CELL_SIZE)
		{
			_safety_range_highlight = ResourcesManager.GetInstatinatedPrefab("Prefubs/Misc/artillery_safe_radius");
			
			_safety_range_highlight.transform.parent = transform;
			_safety_range_highlight.transform.localPosition = Vector3.zero + Vector3.up * 0.1f;
			_safety_range_highlight.transform.localScale = new Vector3(
				attributes.safety_range.value * 2f, 1f, attributes.safety_range.value * 2f);
		}

		// The aggro ring shows only when it is larger than the attack range.
		if (attributes.agr_radius.value > Config.CELL_SIZE && attributes.agr_radius.value > attributes.range.value)
		{
			_agr_highlight = ResourcesManager.GetInstatinatedPrefab("Prefubs/Misc/object_agr_radius");
			
			_agr_highlight.transform.parent = transform;
			_agr_highlight.transform.localPosition = Vector3.zero;
			_agr_highlight.transform.localScale = new Vector3(
				attributes.agr_radius.value * 2f, 1f, attributes.agr_radius.value * 2f);
		}

		// Only the first aura skill gets a ring.
		foreach (SkillBase skill in _skills)
		{
			if (skill.is_aura)
			{
				float skill_range = skill.base_class.get_param<float>("_range");
				
				_skill_highlight = ResourcesManager.GetInstatinatedPrefab("Prefubs/Misc/object_skill_radius");
				
				_skill_highlight.transform.parent = transform;
				_skill_highlight.transform.localPosition = Vector3.zero;
				_skill_highlight.transform.localScale = new Vector3(
					skill_range * 2f, 1f, skill_range * 2f);
				
				break;
			}
		}

	}

	public virtual void on_out(BaseTool tool)
	{
		if (_range_highlight != null)
		{
			DestroyImmediate(_range_highlight);
		}
		
		if (_safety_range_highlight != null)
		{
			DestroyImmediate(_safety_range_highlight);
		}
		
		if (_agr_highlight != null)
		{
			DestroyImmediate(_agr_highlight);
		}
		
		if (_skill_highlight != null)
		{
			DestroyImmediate(_skill_highlight);
		}
	}
	
	public virtual void set_world_position(float x, float y)
	{
		object_transform.position = new Vector3(x, 0, y);
		
		// E.g. CELL_SIZE 2 and world x 10 give grid x 5.
		_x = x / Config.CELL_SIZE;
		_y = y / Config.CELL_SIZE;
	}
	
	public virtual void set_position(IntVector2 position)
	{
		set_position(position.x, position.y);
	}

	public virtual void set_position(int new_x, int new_y)
	{
		_x = new_x;
		_y = new_y;
		
		update_position();
	}
	
	public virtual Hashtable process_local_move(Hashtable json, RequestData RequestData)
	{
		// Builds the reply from serialized data with the requested coordinates; the object itself
		// is not moved.
		Hashtable data = to_json_data();
		
		data["x"] = (int)RequestData.data["new_x"];
		data["y"] = (int)RequestData.data["new_y"];
		
		return data;
	}

	public virtual Hashtable process_local_pick(Hashtable json, RequestData request_data)
	{
		// In this class, these local handlers all return null; subclasses override the ones they
		// support.
		return null;
	}

	public virtual Hashtable process_local_boost(Hashtable json, RequestData request_data)
	{
		return null;
	}
	
	public virtual Hashtable process_local_try_upgrade(Hashtable json, RequestData request_data, Hashtable obj_data)
	{
		return null;
	}
	
	public virtual Hashtable process_local_speedup(Hashtable json, RequestData request_data)
	{
		return null;
	}

	public virtual Hashtable process_local_upgrade(Hashtable json, RequestData request_data)
	{
		return null;
	}
	
	public virtual Hashtable process_local_finish_build(Hashtable json, RequestData request_data)
	{
		return null;
	}
	
	public virtual Hashtable process_local_start_produce(Hashtable json, RequestData request_data)
	{
		return null;
	}
	
	public virtual Hashtable process_local_tick(Hashtable json, RequestData request_data)
	{
		return null;
	}
	
	public virtual Hashtable process_local_finish_produce(Hashtable json, RequestData request_data)
	{
		return null;
	}

	public virtual Hashtable process_local_cancel_produce(Hashtable json, RequestData request_data)
	{
		return null;
	}
	
	public virtual Hashtable process_local_remove(Hashtable json, RequestData request_data)
	{
		return null;
	}
	
	public virtual Hashtable process_local_cancel_construction(Hashtable json, RequestData request_data)
	{
		return null;
	}
	
	public virtual Hashtable process_local_charge(Hashtable json, RequestData request_data)
	{
		return null;
	}
	
	public virtual Hashtable process_local_use_item_on_object(Hashtable json, RequestData request_data)
	{
		return null;
	}
	
	public virtual Hashtable process_local_set_object_level(Hashtable json, RequestData request_data)
	{
		return null;
	}
	
	public virtual Hashtable process_local_create(Hashtable json, RequestData request_data)
	{
		return null;
	}
	
	//
	// Replayable
	//
	
	public virtual void play_event(ReplayEvent ev)
	{
		SkillBase skill;
		
		switch (ev.type)
		{
		case ReplayEvent.TYPE_ATTACK_SOUND:
			play_attack_sound();
			break;
			
		case ReplayEvent.TYPE_SPAWN_BULLET:
			// The recorded position becomes the fake target, but with a null target the base
			// spawn_bullet returns at once.
			spawn_bullet(null, ev.value_v);
			break;
			
		case ReplayEvent.TYPE_FLOAT_TEXT:
			if (object_transform)
			{
				Config.gui_manager.spawn_float_text_world(ev.value_ftext.text, object_transform.position + _health_bar_shift, ev.value_ftext.color.FromIntColor(), 16);
			}
			break;
			
		case ReplayEvent.TYPE_HP_CHANGE:
			_lastTimeHit = Time.time;
		
			_show_health_bar = true;
			
			// Restores hitpoints from the recorded fraction: max 200 and fraction 0.25 give 50.
			attributes.hitpoints = attributes.max_hitpoints.value * ev.value_f;
			break;
			
		case ReplayEvent.TYPE_DEPLOY:
			Config.field.play_deploy_effect(object_transform.position);
			play_deploy_sound();
			break;
			
		case ReplayEvent.TYPE_INIT:
			// Restores the level saved by start_record before adding the object to the field.
			level = _r_obj.level;
			Config.field.add_object(this, AddObjectDlag.FORCE_ADD);
			break;
			
		case ReplayEvent.TYPE_USE_SKILL:
			// Looks up the skill by class id and creates and initialises it if it is missing, so
			// replays work for objects that loaded no skills.
			skill = _skills.Find(s => s.base_class.class_id == ev.value_use_skill.skill_id);
			
			if (skill == null)
			{
				skill = DataListBase<SkillsList, Baseclass>.get_by_id(ev.value_use_skill.skill_id).get_new_class_instance() as SkillBase;
				
				_skills.Add(skill);
				
				skill.caster_object = this;
				skill.init();
			}
			
			skill.fake_use(ev.value_use_skill.targets);
			break;
			
		case ReplayEvent.TYPE_INIT_SKILL:
			skill = _skills.Find(s => s.base_class.class_id == ev.value_use_skill.skill_id);
			
			if (skill == null)
			{
				skill = DataListBase<SkillsList, Baseclass>.get_by_id(ev.value_use_skill.skill_id).get_new_class_instance() as SkillBase;
				
				_skills.Add(skill);
				
				skill.caster_object = this;
				skill.init();
			}
			break;
		}
	}
	
	public bool can_play()
	{
		return !is_dead;
	}
	
	public virtual void records_event(ReplayEvent ev)
	{
		// Events are recorded only after start_record.
		if (_recording)
		{
			_r_obj.add_event(ev);
		}
	}

	private bool _recording;
	
	private ReplayObject _r_obj;
	
	public virtual ReplayObject start_record()
	{
		// A second call returns null and keeps the first recorder.
		if (_recording)
		{
			return null;
		}
		
		_recording = true;
		
		_r_obj = gameObject.AddComponent<ReplayObject>();
		
		_r_obj.class_name = base_class.item_name;
		_r_obj.player = player;
		_r_obj.level = level;
		return _r_obj;
	}
	
	public Vector3 replay_position
	{
		get
		{
			return object_transform.position;
		}
		set
		{
			object_transform.position = value;
		}
	}
	
	public Vector3 replay_inital_position
	{
		set
		{
			// The x and z of the vector are the world coordinates.
			set_world_position(value.x, value.z);
		}
	}
	
	public void replay_translate(Vector3 delta)
	{
		object_transform.Translate(delta, Space.World);
	}
	
	public Quaternion replay_rotation
	{
		get
		{
			return object_transform.rotation;
		}
		set
		{
			object_transform.rotation = value;
		}
	}
	
	public void replay_rotate(Quaternion delta)
	{
		object_transform.Rotate(delta.eulerAngles, Space.World);
	}

	protected virtual bool disable_skills
	{
		get
		{
			// These modes get no skills from load_skills; replays add them through play_event
			// instead.
			return Config.mode == StageMode.MODE_REPLAY || Config.mode == StageMode.MODE_PVE_PREVIEW || Config.mode == StageMode.MODE_PVP_PREVIEW;
		}
	}

	public void replay_mode(ReplayObject r_obj)
	{
		// Makes FixedUpdate stop after the death check, and keeps the given ReplayObject for
		// play_event.
		_replay_mode = true;
		
		_r_obj = r_obj;
	}
	
	public virtual void show_info_window()
	{
	}
	
	private float _shiled_effect_timer;
	
	private void spawn_shield_effect()
	{
		// The shield effect shows at most once every 0.3 s, at half the health-bar height.
		if (_shiled_effect_timer < Time.time)
		{
			AutoDestroyEffect effect = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Skills/shield", .25f);
			
			Vector3 effect_pos = object_transform.position + this.health_bar_shift / 2;
			
			effect.cachedTransform.position = effect_pos;

			_shiled_effect_timer = Time.time + 0.3f;
		}
	}
	
	public static int calc_id_from_coordinates(int x, int y){
		// E.g. field width 40, x 3, y 5 give -125; (0,0) gives 0.
		return -x * Config.field.width - y;
	}

	public virtual void finish_produce()
	{
		// Queued only while time remains, with the gold price for that time.
		if (calced_end_time > 0)
		{
			var rq = Config.request_queue;
		
			string cmd = "finish_produce";
			
			Hashtable obj = new Hashtable();
			
			obj.Add("object_id", id);
			
			obj.Add("gold", CostsManager.get_gold_for_seconds(calced_end_time));
			
			rq.add_queued_command(cmd, obj);
		}
	}
	
	public bool is_attack_in_progress
	{
		// True only between a shot starting and its bullet firing, since idle deadlines are
		// infinity or MaxValue.
		get { return _bullet_timer > Time.time && _bullet_timer < float.MaxValue; }
	}
}
