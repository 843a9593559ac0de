/*
 * Runs one building on the grid field. It places the building from grid cells and a quarter-turn
 * rotation, and keeps its collider and cached bounds sized to the footprint. Construction or
 * upgrade progress is tracked through input (the class id being produced, 0 when idle) and
 * calced_end_time (time remaining). tick drives a normal/building/upgrading state that shows
 * scaffolds, material effects and a progress bar, and it queues try_upgrade when time runs out.
 * Player actions queue commands on Config.request_queue. The process_local_* methods later check
 * those commands and either skip them or return an edited copy of to_json_data, adjusting
 * json["user"] resources.
 */
using UnityEngine;
using System.Collections;
using CalendarUnit = UnityEngine.CalendarUnit;

public class BuildingBase : ObjectBase, ISpeedUpTarget {
	/// <summary>
	/// Flags a building can report through grid_store_flag; this class reports
	/// GRID_STORE_BUILD_WALL unless a subclass overrides it.
	/// </summary>
	static public int GRID_STORE_NONE = 0;
	static public int GRID_STORE_BUILD_WALL = 1;
	static public int GRID_STORE_WALL = 2;
	
	/// <summary>
	/// Number of quarter turns. update_position rotates by rotating*90 degrees, and any odd value,
	/// negative ones included, swaps width and height.
	/// </summary>
	public int rotating = 0;
	/// <summary>
	/// Set in on_init when both the rotated width and height are at most 2, so a 2x2 is small and a
	/// 3x2 is not.
	/// </summary>
	public bool is_small_object = false;
	protected Bounds _bounds;
	/// <summary>
	/// Which visual tick has applied: building means a scaffold, and upgrading means
	/// MaterialsManager.build_object. tick returns to normal and undoes the visual once input drops
	/// to 0.
	/// </summary>
	enum State {normal, building, upgrading};
	State state = State.normal;
	/// <summary>
	/// Progress bar opened by tick while time remains; it is closed when input returns to 0 or the
	/// time runs out.
	/// </summary>
	protected ObjectProgress _progress;
	
	/// <summary>
	/// Smoke effect spawned at most once while health is below half; die and deactivate destroy it.
	/// </summary>
	AutoDestroyEffect _smoke;
	GameObject _scaffold;
	/// <summary>
	/// Transforms under the scaffold's "sparks" node. GetComponentsInChildren also returns the node
	/// itself at index 0, which is why tick picks from index 1 up.
	/// </summary>
	Transform[] _sparks_points;
	
	protected GameObject _selection;
	
	public override void on_init() {
		base.on_init();
		
		// width and height here are the rotated values, so rotation does not change the result.
		if (width <= 2 && height <= 2) {
			is_small_object = true;
		}
		add_collider();
	}
	
	public override void on_materials_loaded ()
	{
		base.on_materials_loaded();
		// A viewer who is not the player gets upgrade visuals through init_friend_effects. For the
		// player, the materials are rebuilt only if tick or a replay event has already set the
		// upgrading state.
		if (!Config.is_player_user()){
			init_friend_effects();
		} else 
		if (state == State.upgrading) {
			MaterialsManager.build_object(this);
		}
	}
	
	/// <summary>
	/// While upgrading, applies the material build effect. Shoppable classes also get a scaffold
	/// scaled to width and lowered by width; DestroyScaffold removes it.
	/// </summary>
	protected virtual void init_friend_effects(){
		if (is_upgrading) {
			MaterialsManager.build_object(this);	
			if (base_class.shoppable){
				_scaffold = ResourcesManager.GetInstatinatedPrefab("Prefubs/Buildings/Human/scaffold");
				_scaffold.transform.parent = object_transform;
				_scaffold.transform.localPosition = Vector3.up*(-width);
				_scaffold.transform.localScale = new Vector3(width, width, width);
			}
		}
	}
	
	public ObjectMenu get_menu() {
		return _current_menu;
	}
	
	public void destroy_menu() {
		if (_current_menu != null) {
			_current_menu.hide();
			_current_menu = null;
		}
	}
	
	/// <summary>
	/// Hidden buildings get no collider. Size uses the unrotated class footprint minus
	/// bounds_padding on x and z, with a height of one cell. The centre is half a cell up, so the
	/// box rests on the origin.
	/// </summary>
	public virtual void add_collider() {
		if (!is_hidden()) {
			BoxCollider collider = gameObject.AddComponent<UnityEngine.BoxCollider>();
			collider.size = new Vector3(Config.CELL_SIZE*base_class.width - bounds_padding, Config.CELL_SIZE, Config.CELL_SIZE*base_class.height - bounds_padding);
			collider.center = new Vector3(0,0.5f * Config.CELL_SIZE,0);
		}
	}
	
	public override Bounds bounds {
		get {
			return _bounds;
		}
	}
	
	/// <summary>
	/// Default grid flag for buildings; subclasses override it with another GRID_STORE_* value.
	/// </summary>
	public virtual int grid_store_flag {
		get {
			return GRID_STORE_BUILD_WALL;
		} 
	}
	
	/// <summary>
	/// Converts a world centre to the grid corner cell by subtracting half the rotated footprint.
	/// With a cell size of 1, x=5.5 and width 3 give (int)(5.5-1.5)=4. The cast truncates toward
	/// zero.
	/// </summary>
	public override void set_world_position(float x, float y) {
		_x = (int)((x / Config.CELL_SIZE) - 0.5f * width);
		_y = (int)((y / Config.CELL_SIZE) - 0.5f * height);
		update_position();
	}
	
	public void set_rotation(int _rotating) {
		rotating = _rotating;
		update_position();
	}
	
	/// <summary>
	/// Inverse of set_world_position: the world centre is the corner cell times CELL_SIZE plus half
	/// the rotated footprint, with y always 0. The bounds property returns only the box cached
	/// here, so it changes only when this method runs.
	/// </summary>
	public override void update_position() {
		float y = 0;
		
		//adding to mass shadows
		if (Config.shadow_manager) {
			// Flags the shadow and substrate managers so they pick up the moved footprint.
			Config.shadow_manager.IsUpdated = true;
			Config.substrate_manager.IsUpdated = true;
		}
		
		Vector3 new_position = new Vector3(
			((float)this.x) * Config.CELL_SIZE + 0.5f*Config.CELL_SIZE * ((width)),
			y,
			((float)this.y) * Config.CELL_SIZE + 0.5f*Config.CELL_SIZE * ((height))
		);
		object_transform.position = new_position;
		object_transform.rotation = Quaternion.Euler(0, (float)(rotating * 90), 0);
		_bounds = new Bounds(object_transform.position, new Vector3(Config.CELL_SIZE * width - bounds_padding, Config.CELL_SIZE, Config.CELL_SIZE * height - bounds_padding));
	}
	
	/// <summary>
	/// Subtracted from the x and z extents of both the collider and the cached bounds, so a 3-cell
	/// side becomes 3*CELL_SIZE-3.
	/// </summary>
	public virtual float bounds_padding {
		get {
			return 3f;
		}
	}
	
	/// <summary>
	/// Odd rotations swap the class dimensions, so a 3x2 class with rotating=1 reports width 2 and
	/// height 3.
	/// </summary>
	public override int width {
		get {
			return rotating % 2 != 0 ? base_class.height : base_class.width;
		}
	}
	
	public override int height {
		get {
			return rotating % 2 != 0 ? base_class.width : base_class.height;
		}
	}
	
	/// <summary>
	/// Destruction in combat. It queues a drop request only in PVP battle, removes the scaffold,
	/// and destroys only the prefab's object, not this component's object. It then clears the
	/// shadow, sets the substrate to an explosion mark and broadcasts on_destroy to any receiver.
	/// </summary>
	public virtual void attack_destroy() {
		if (Config.mode == StageMode.MODE_PVP_BATTLE) {
			try_drop();
		}
		DestroyScaffold();
		
		Destroy(prefab.gameObject);
		Config.shadow_manager.RemoveShadow(this);
		Config.substrate_manager.SetRandomExplode(this);
		SendMessage("on_destroy", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Sends the drop key, the world position and the current user's HQ level for the queued
	/// try_drop command.
	/// </summary>
	protected virtual void try_drop () {
		Config.request_queue.add_queued_command("try_drop", new System.Collections.Hashtable() {
			{"key", "destroy_generic_bld_chance"},
			{"position", object_transform.position},
			{"hq_level", Config.current_user.hq_level}
		});
	}
	
	/// <summary>
	/// Quiet removal: clears both ground overlays, then destroys the whole game object.
	/// </summary>
	public void destroy() {
		Config.shadow_manager.RemoveShadow(this);
		Config.substrate_manager.RemoveShadow(this);
		Destroy(gameObject);
	}
	
	protected void DestroyScaffold(){
		if (_scaffold != null){
			Destroy(_scaffold);
			_scaffold = null;
		}
	}
	
	public override void die(ObjectBase killer) {
		// Returns early for an already dead building, so a second call does not repeat destruction
		// or the DestructionManager counts.
		if (is_dead) return;
		base.die(killer);
		
		// A building killed by itself (suicide) is removed quietly. Any other killer, and the null
		// that the editor's on_remove and a replay's destroy event pass, triggers the attack
		// destruction path.
		if (killer == this){
			destroy();
		} else {
			attack_destroy();
		}
		
		// Only buildings that are neither walls nor natural objects are counted. An HQ triggers
		// both destroy_hq and destroy_building.
		Config.field.remove_object(this);
		if (!is_wall && !is_natural){
			if (is_hq){
				DestructionManager.destroy_hq();
			}
			DestructionManager.destroy_building();
		}
		if (_smoke) {
			_smoke.destroy();
		}
	}
	
	protected override Color healthbar_color {
		get {
			return new Color(0, 0.9f, 1);
		}
	}

	public override void deactivate() {
		base.deactivate();
		if (_smoke) {
			_smoke.destroy();
		}
	}
	
	public override void hit(HitInfo hit_info) {
		// Hidden buildings ignore hits completely, including damage handled in the base class.
		if (is_hidden()){
            return;
        }
		base.hit(hit_info);
		spawn_smoke();
	}
	
	/// <summary>
	/// Only at quality above 0, only once, and only below half of max hitpoints. The offset is a
	/// random point on a sphere whose radius is half the footprint width. Its y is made
	/// non-negative so the smoke never starts below ground.
	/// </summary>
	protected virtual void spawn_smoke() {
		if (QualityManager.current_quality > 0 && !_smoke && attributes.hitpoints < attributes.max_hitpoints.value/2f) {
			_smoke = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/Particles/BuildingSmoke", 0);
			Vector3 rand_vector = Random.onUnitSphere * ((float)width) * ((float)Config.CELL_SIZE) * 0.5f;
			rand_vector.y = rand_vector.y < 0 ? -rand_vector.y : rand_vector.y;
			_smoke.cachedTransform.localPosition = object_transform.position + rand_vector;
		}
	}
	
	public override bool is_building {
		get {
			return true;
		}
	}
	
	public virtual bool is_hq {
		get {
			return false;
		}
	}
	
	public virtual bool is_buildsite {
		get {
			// A level-0 class is treated as a build site, which affects the select sound and the
			// info dialog.
			return base_class.level == 0;
		}
	}

	public override void add_shadow() {
		// No overlays for dead buildings, or for hidden ones in battle. The shadow is added only
		// on mobile with a shadow manager; the substrate is added whenever this point is reached.
		if (is_dead || (Config.is_battle_mode() && is_hidden())) {
			return;
		}
		if (Config.shadow_manager && Config.is_mobile) {
			Config.shadow_manager.AddShadow(this, shadow_style);
		}
		Config.substrate_manager.AddShadow(this, substrate_style);
	}
	
	protected virtual Vector2 shadow_style {
		get { return BuildingShadowManager.DEFAULT_SHADOW; }
	}
	protected virtual Vector2 substrate_style {
		// Footprints wider than 2 cells use the large substrate style.
		get { return width > 2 ? BuildingShadowManager.DEFAULT_BUILDING : BuildingShadowManager.DEFAULT_BUILDING_SMALL; }
	}
	
	/// <summary>
	/// Both overlay sizes are 1.2 times the rotated footprint on x and z.
	/// </summary>
	public virtual Vector3 shadow_size {
		get { return new Vector3(width * Config.CELL_SIZE * 1.2f, 0, height * Config.CELL_SIZE * 1.2f); }
	}
	public virtual Vector3 substrate_size {
		get { return new Vector3(width * Config.CELL_SIZE * 1.2f, 0, height * Config.CELL_SIZE * 1.2f); }
	}
	public virtual Vector2 shadow_margin {
		get { return new Vector2(width * 0.5f, -height * 0.5f); }
	}

	/// <summary>
	/// Minimap marker sized to the unrotated class footprint and placed on layer 11.
	/// </summary>
	public override void add_minimap() {
		GameObject minimap = ResourcesManager.GetInstatinatedPrefab("Prefubs/Misc/minimap");
		minimap.transform.parent = transform;
		minimap.transform.localPosition = Vector3.zero;
		minimap.transform.localScale = new Vector3(Config.CELL_SIZE * base_class.width, 1, Config.CELL_SIZE * base_class.height);
		minimap.layer = 11;
		MaterialsManager.set_minimap_material(this, minimap);
	}
	
	/// <summary>
	/// Shakes the camera and picks debris by rotated width: 3 or more is large, exactly 1 is small,
	/// anything else is medium. The light flash appears only at quality above 0. Explosion and fire
	/// follow.
	/// </summary>
	public override void play_destroy_effect() {
		Config.field_camera.shake(1.3f, 0.01f, 5f);
		AutoDestroyEffect effect = null;
		int _w = width;
		if (_w >= 3) {
			effect = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/Particles/DerbisLarge", 2.5f);
		} else if (_w == 1) {
			effect = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/Particles/DerbisSmall", 2.5f);
		} else {
			effect = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/Particles/DerbisMedium", 2.5f);
		}
		effect.cachedTransform.position = object_transform.position;
		
		//spawn_effects
		if (QualityManager.current_quality > 0){
			AutoDestroyEffect light = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/LightFlash", 0.5f);
			light.cachedTransform.position = object_transform.position;
		}
		play_destroy_explosion();
		play_destroy_fire();
	}
	
	public void play_destroy_explosion() {
		int _w = width;
		AutoDestroyEffect explosion = null;
		
		// Clears any hover circle so it does not remain over the ruins.
		remove_selection_circle();
		
		if (_w >= 3) {
			explosion = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/Particles/large_explosion", 5f);
		} else {
			explosion = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/Particles/medium_explosion", 5f);
		}
		explosion.cachedTransform.position = (object_transform.position + Vector3.up*(2.5f));
	}
	
	/// <summary>
	/// Fire spawns only at quality above 0, which is why fire is checked before it is positioned.
	/// </summary>
	public void play_destroy_fire(float timer = 5f) {
		int _w = width;
		AutoDestroyEffect fire = null;
		if (_w >= 3) {
			 if (QualityManager.current_quality > 0)
				fire = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/Particles/FireLarge", timer);
		} else {
			 if (QualityManager.current_quality > 0)
				fire = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/Particles/FireMeduim", timer);
		}
		if (fire)
			fire.cachedTransform.position = object_transform.position;
	}
	
	/// <summary>
	/// True while a job is in progress with time left; execute_tool uses it for the finish-now
	/// button.
	/// </summary>
	public virtual bool can_finish_build() {
		return input > 0 && calced_end_time > 0;
	}
	
	/// <summary>
	/// Requires an idle building with no time left and a class that names a produce target.
	/// </summary>
	public virtual bool can_upgrade() {
		return input == 0 && calced_end_time <= 0 && !string.IsNullOrEmpty (base_class.produce);
	}
	
	public virtual bool is_busy {
		get {return is_upgrading;}
	}
	
	public virtual bool is_upgrading {
		// Same condition as can_finish_build except that any non-zero input counts.
		get {return calced_end_time > 0 && input != 0;}
	}
	
	public virtual int progress_time_left{
		// Rounded up, so 12.3 seconds left reports 13.
		get {return Mathf.CeilToInt((float)calced_end_time);}
	}
	
	public override bool execute_tool() {
		// Ghost and fake placeholder objects get no menu and report false.
		if (id == ObjectBase.GHOST_ID || id == ObjectBase.FAKE_ID) return false;
		_current_menu = Config.gui_manager.show_menu_for_object(this);
		// Моментальное завершение стройки
		if (can_finish_build()){
			_current_menu.add_finish_build_button(get_finish_gold_cost());
			_current_menu.add_use_item_button(ObjectBase.class_baseclass_from_name("TimeBoxItem"));
			if (!TutorialManager.tutorial_active){
				_current_menu.add_cancel_button();
			}
		}	
		// Улучшение
		if (can_upgrade()) {
			bool request = false;
			// Scans queued upgrade commands for this object's id. If one is already pending, no
			// second upgrade button is offered.
			Config.request_queue.with_commands("upgrade",delegate(RequestData r) {
				if (int.Parse(r.data["object_id"].ToString()) == id) {
					request = true;
				}
			});
			if (!request) {
				Hashtable costs = Config.reward_manager.get_drop("create", get_produce_class().costs, 1);
				// The create drop reports money as a negative amount, so it is negated for the
				// button's price.
				_current_menu.add_upgrade_button(-(int)costs["money"]);
			}
			
		}
		if (!TutorialManager.tutorial_active){
			_current_menu.add_info_button();
		}
		play_select_sound();
		return true;
	}
	
	public override bool execute_view_tool() {
		// Preview modes open no menu but still report the tool as handled.
		if (Config.mode == StageMode.MODE_PVE_PREVIEW || Config.mode == StageMode.MODE_PVP_PREVIEW) return true;
		_current_menu = Config.gui_manager.show_menu_for_object(this);
		_current_menu.add_info_button();
		return true;
	}
	
	public override bool execute_editor_tool() {
		_current_menu = Config.gui_manager.show_menu_for_object(this);
		_current_menu.add_info_button();
		_current_menu.add_remove_button(0);
		return true;
	}
		
	/// <summary>
	/// Only in the base editor. die(null) goes through attack_destroy, because null is not this
	/// building, before destroy removes the object.
	/// </summary>
	public override void on_remove() {
		if (Config.mode == StageMode.MODE_BASE_EDITOR){
			MonoSingleton<EditorManager>.Instance.on_object_removed(this);
			Config.field.remove_object(this);
			die(null);
			destroy();
		}
	}

	protected virtual void play_select_sound() {
		if (is_buildsite) {
			MonoSingleton<SoundManager>.Instance.play("build_start", object_transform.position);
		}
	}
	
	public virtual void show_window(object param = null){
	}
	
	public override void show_info_window() {
		show_info_window(false);
	}
	
	/// <summary>
	/// Opens the info dialog for a class without a placed object and never in upgrade mode.
	/// </summary>
	public static BuildingInfoDialog ShowInfoWindowSurrogate(Baseclass bldType){
		Hashtable ht = new Hashtable() {
			{"baseclass", bldType}, 
			{"upgrade", false}, 
			{"object", null}, // Null to create new and to clear in global DB
		};
		return GenericBaseDialog<BuildingInfoDialog>.show_dialog(ht);
	}
	
	public virtual void show_info_window(bool is_upgrade) {
		// show progress info
		if (is_upgrading && base_class.level == 0){
			Hashtable opts = new Hashtable() {
				{"baseclass", ObjectBase.class_baseclass_from_name(base_class.produce)}, 
				{"upgrade", is_upgrade}, 
				{"object", this}
			};
			GenericBaseDialog<BuildingInfoDialog>.show_dialog(opts);
			return;
		}
		Hashtable options = new Hashtable() {
			{"baseclass", base_class}, 
			{"upgrade", is_upgrade}, 
			{"object", this}
		};
		
		GenericBaseDialog<BuildingInfoDialog>.show_dialog(options);
	}
	
	/// <summary>
	/// Only queues the command; process_local_upgrade checks costs, workers and HQ level when the
	/// command is processed.
	/// </summary>
	public virtual void start_upgrade() {
		
		Config.request_queue.add_queued_command("upgrade", new System.Collections.Hashtable() {
			{"object_id", id}
		});
	}
	
	public override void on_deselect(BaseTool tool) {
		base.on_deselect(tool);
		destroy_menu();
	}
	
	/// <summary>
	/// Returns 8 when the building belongs to a player other than the caster, and 4 for the
	/// caster's own buildings.
	/// </summary>
	public override int object_mask(int caster_player) {
		if (player != caster_player) {
			return 8;
		}
		return 4;
	}

	public void use_item(Baseclass bc)
	{
		Config.request_queue.add_queued_command("use_item_on_object", new System.Collections.Hashtable(){
			{"object_id", id},
			{"item_id", bc.class_id}
		});
	}

	/// <summary>
	/// In the editor, swaps in a new instance of the level's class, copies this object's JSON state
	/// to it, and adds it with a build-zone check. Elsewhere it queues a cheat command that
	/// process_local_set_object_level handles.
	/// </summary>
	public void dev_set_level(int level) {
		if (Config.mode == StageMode.MODE_BASE_EDITOR) {
			Baseclass target_baseclass = ObjectBase.class_level_baseclass(base_class, level);
			BuildingBase bld = target_baseclass.get_new_instance() as BuildingBase;
			bld.from_json_data(to_json_data());
			Config.field.remove_object(this);
			destroy();
			Config.field.add_object(bld, AddObjectDlag.CHECH_BUILD_ZONE);
		}
		else {
			Config.request_queue.add_queued_command("cheat_action", new System.Collections.Hashtable(){
				{"action", "set_object_level"},
				{"object_id", id},
				{"level", level}
			});
		}
	}
	
	public Baseclass get_input_class() {
		// Only positive input is looked up; 0 or negative gives null.
		if (input > 0) {
			return DataListBase<ObjectsList, Baseclass>.get_by_id(input);
		}
		return null;
	}
	
	public Baseclass get_produce_class() {
		Baseclass ret = ObjectBase.class_baseclass_from_name(base_class.produce);
		return ret;
	}
	
	public virtual int get_finish_gold_cost () {
		return CostsManager.get_gold_for_seconds_bld (calced_end_time);
	}

	public virtual bool is_hidden() {
		return false;
	}

    public bool should_add_to_stage {
        get {
            // The player and view users load every building; anyone else loads only buildings that
            // are not hidden.
            return Config.is_player_user() || Config.current_user.is_view_user || !is_hidden();
        }
    }

    public override void load_prefab()
    {
        if (!should_add_to_stage) return;
        base.load_prefab();
    }

	
	/// <summary>
	/// Counts ticks only while in the building state; every tenth tick plays the welder sound and
	/// spawns sparks.
	/// </summary>
	int _ticks = 0;
	protected override void tick() {
		base.tick();
		// Idle: closes the bar and reverts whichever visual the current state applied.
		if (input == 0){
			if(_progress) { 
				_progress.close();
				_progress = null;
			}
			switch (state) {
				case State.normal:
					return;
				case State.building:
					state = State.normal;
					DestroyScaffold();	
					return;
				case State.upgrading:
					state = State.normal;
					MaterialsManager.unbuild_object(this);
					return;
			}
		} else {
			Baseclass bc = get_input_class();
			// An unknown input class leaves state and progress untouched.
			if (bc == null){ return; }
			if (calced_end_time > 0) {
				if (_progress == null){
					_progress = Config.gui_manager.show_progres_for_object(this);
				}
				if (state == State.normal) {
					// A produce class of level 1 means first construction, which gets a scaffold.
					// Any other level is an upgrade, which gets the material effect.
					if (get_produce_class().level == 1) {
						state = State.building;
						_scaffold = ResourcesManager.GetInstatinatedPrefab("Prefubs/Buildings/Human/scaffold");
						_scaffold.transform.parent = object_transform;
						_scaffold.transform.localPosition = Vector3.up*(-width);
						_scaffold.transform.localScale = new Vector3(width, width, width);
						
						_sparks_points = _scaffold.transform.Find("sparks").GetComponentsInChildren<Transform>();
						
					} else {
						state = State.upgrading;
						MaterialsManager.build_object(this);
					}
				}
				if (state == State.building) {
					_ticks++;
					if (_ticks % 10 == 0) {
						MonoSingleton<SoundManager>.Instance.play("welder", object_transform.position);
						if (_sparks_points != null) {
							// Random.Range excludes its upper bound, so indexes 1 through Length-2
							// can be chosen.
							Vector3 position = _sparks_points[Random.Range(1, _sparks_points.Length - 1)].position;
							AutoDestroyEffect effect = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Skills/sparks", 2);
							effect.cachedTransform.position = position;
						}
						
					}
				}
				int length = bc.stage_length;
				// Fraction done. For example, a stage_length of 100 with 25 left gives 0.75.
				float progress = 1 - (float)calced_end_time / (float)length;
				_progress.update_progress(progress, StringHelper.seconds_to_time(calced_end_time));
				// Keeps the finish-now price on an open menu for this building in step with the
				// remaining time.
				if (_current_menu != null && _current_menu.obj == this) {
					_current_menu.update_finish_build_buttom(get_finish_gold_cost ());
				}
			} else if (_progress) {
				// upgrade
				_progress.close();
				// Drops an active move tool on this building before the completion request is
				// queued.
				if (Config.field.tool is NMoveTool && (Config.field.tool as NMoveTool).obj == this) {
					Config.field.reset_tool();
				}
				Config.request_queue.add_queued_command("try_upgrade", new System.Collections.Hashtable() {
					{"object_id", id}
				});
			}
		}
	}
	
	protected virtual bool check_speedup() {
		// Queues finish_build only if the user's gold covers the whole remaining time.
		int cost = CostsManager.get_gold_for_seconds_bld(calced_end_time);
		if (cost <= Config.app_user.gold) {
			Config.request_queue.add_queued_command("finish_build", new System.Collections.Hashtable() {
				{"object_id", id},
				{"gold", cost}
			});
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Skips when no time remains, or when the full cost is affordable, since check_speedup has
	/// then queued finish_build. Otherwise it spends all the user's gold on partial time.
	/// </summary>
	public override System.Collections.Hashtable process_local_speedup(System.Collections.Hashtable json, RequestData request_data) {
		if (calced_end_time <= 0) {
			request_data.skip();
			return null;
		}
		if (check_speedup())
		{
			request_data.skip();
			return null;
		}
		int add_seconds = CostsManager.get_seconds_for_gold(Config.app_user.gold);
		(json["user"] as System.Collections.Hashtable)["gold"] = 0;
		System.Collections.Hashtable local_data = to_json_data();
		local_data["end_time"] = ((int)(local_data["end_time"])) - add_seconds;
		
		int item_id = (int)request_data.data["item_id"];
		int time = calced_end_time - add_seconds;
		if (Config.is_mobile) {
			MonoSingleton<NotificationManager>.Instance.schedule_local_notification(time, 
				LanguageManager.get_key("notification_building_is_upgraded", LanguageManager.get_key(this.get_produce_class().name)),
				item_id.ToString(), CalendarUnit.Era, 3);
		}
		
		return local_data;
	}
	
	/// <summary>
	/// finish_build passes obj_data with end_time already set to now. A normal call reads the
	/// stored end_time and skips while it is still later than the server time.
	/// </summary>
	public override System.Collections.Hashtable process_local_try_upgrade(System.Collections.Hashtable json, RequestData request_data, System.Collections.Hashtable obj_data=null) {
		if (obj_data == null) {
			obj_data = to_json_data();
		}
		if (input == 0 || (int)obj_data["end_time"] > Config.scene.server_time) {
			request_data.skip();
			return null;
		}
		if (Config.field.tool.target_object == this){
			Config.field.set_tool("none");
		}
		
		Baseclass bc = get_input_class();
		// Applies the input class's upgrade reward, then rewrites the object as that class with
		// input 0 and end_time now.
		Config.reward_manager.process_reward("upgrade", bc.costs, json, 1, true);
		obj_data["input"] = 0;
		obj_data["end_time"] = Config.scene.server_time;
		obj_data["class"] = bc.item_name;
		update_on_upgrade(obj_data, bc);
		StatisticsManager.track_finish_building(bc.item_name, (int)Config.app_user.rating);
		if (TutorialManager.is_after_tutorial_time) {
			StatisticsManager.track_time_event("Built " + base_class.item_name, TutorialManager.after_tutorial_minute);
		}
		// The event label is "time" for an ordinary try_upgrade. The label is "gold" when
		// process_local_finish_build reaches here with its own command.
		FirstSessionManager.track_event(bc.tag +  (bc.level <= 1?"_build_finish": "_upgrade_finish"), request_data.command == "try_upgrade" ? "time":"gold");
		WorkerManager.StopBuilding(this);
		DronManager.AddDrons(false);
		int exp = CostsManager.get_exp_for_seconds (bc.stage_length);
		(json["user"] as System.Collections.Hashtable)["exp"] = (int)(json["user"] as System.Collections.Hashtable)["exp"] + exp;
		Config.gui_manager.spawn_float_text_world ("+" + exp, object_transform.position, Config.c_exp, 20);
		
		// A request carrying hide_wall_post skips the sound and wall post in on_building_finish.
		if (!request_data.data.ContainsKey("hide_wall_post")){
			on_building_finish(bc);
		}
		
		string on_building_event = bc.get_param<string>("_on_create_event");
		if (!string.IsNullOrEmpty(on_building_event)){
			Config.scene.global_dispatcher.dispatchEvent(new SimpleEvent(on_building_event));
		}
		if (Config.is_mobile) {
			// Cancels the notification keyed by item_name that process_local_upgrade scheduled.
			MonoSingleton<NotificationManager>.Instance.cancel_local_notification(bc.item_name);
		}
		return obj_data;
	}
	
	protected virtual void update_on_upgrade(System.Collections.Hashtable data, Baseclass new_class) {
	}

	protected virtual void on_building_finish(Baseclass finished_baseclass) {
		MonoSingleton<SoundManager>.Instance.play("build_end", object_transform.position);
		int exp = CostsManager.get_exp_for_seconds (finished_baseclass.stage_length);
		// Offers a wall post only when this experience does not cause a level-up and the post
		// manager accepts the post.
		if (!User.got_level_up(exp) 
			&& WallPostManager.AddPost (PostsList.POST_NEW_BUILD.name, finished_baseclass.tag)) 
		{
			WallPostDialog.init_wall_post(new Hashtable() {
				{"post", PostsList.POST_NEW_BUILD},
				{"tag", finished_baseclass.tag},
				{"params", new object[]{LanguageManager.get_key(finished_baseclass.name), finished_baseclass.level}}
			});	
		}
	}
	
	/// <summary>
	/// Skips when idle. If the user's gold is below the requested amount, it shows the no-gold
	/// dialog and skips. Otherwise it sets end_time to now and reuses the try_upgrade path for
	/// completion.
	/// </summary>
	public override System.Collections.Hashtable process_local_finish_build(System.Collections.Hashtable json, RequestData RequestData) {
		if (input <= 0 || calced_end_time <= 0) {
			RequestData.skip();
			return null;
		}
		
		int gold = (int)RequestData.data["gold"];
		
		(json["user"] as System.Collections.Hashtable)["gold"] = (int)(json["user"] as System.Collections.Hashtable)["gold"] - gold;
		if (Config.app_user.gold < gold) {
			GenericBaseDialog<NoGoldDialog>.show_dialog(new Hashtable() {
				{"object", this}
			});
			RequestData.skip();
			return null;
		}
		
		System.Collections.Hashtable new_local = to_json_data();
		new_local["end_time"] = Config.scene.server_time;
		TutorialManager.use_boost = true;
		StatisticsManager.track_use_gold("Finish build", base_class.item_name, gold);
		return process_local_try_upgrade(json, RequestData, new_local);
	}
	
	public override System.Collections.Hashtable process_local_upgrade(System.Collections.Hashtable json, RequestData request_data) {
		if (!can_upgrade()) {
			request_data.skip();
			return null;
		}
		// Without a free worker, only a premium account upgrading a wall may proceed.
		if (!Config.app_user.is_worker_awailable) {
			if (Singleton<PremiumAccountManager>.Instance.premium_is_active){
				if (!is_wall) {
					request_data.skip();
					return null;
				}
			} else {
				request_data.skip();
				return null;
			}
		}
		
		Baseclass bc = get_produce_class();
		if (bc == null) {
			// During a mass upgrade, a missing class or a too-low HQ level returns a soft_skip
			// marker instead of skipping, and no error text is shown.
			if (request_data.data.ContainsKey("is_massive")) {
				return new Hashtable() {
					{"soft_skip", true}
				};
			};
			request_data.skip();
			return null;
		}
		
		if (bc.require_hg_level > LimitationManager.current_hg_level) {
			if (request_data.data.ContainsKey("is_massive")) {
				return new Hashtable() {
					{"soft_skip", true}
				};
			};
			Config.gui_manager.spawn_error_text(LanguageManager.get_key("bld_on_field_upgrade_hall", bc.require_hg_level));
			request_data.skip();
			return null;
		}
		System.Collections.Hashtable total_reward = null;
		// Charges the create costs; if they cannot be paid, the reward errors are reported and the
		// request is skipped.
		if (Config.reward_manager.process_reward("create", bc.costs, json, out total_reward, 1, true) == null) {
			Config.reward_manager.process_errors(total_reward, request_data);
			request_data.skip();
			return null;
		}
		MonoSingleton<SoundManager>.Instance.play("upgrade_start", object_transform.position);
		FirstSessionManager.track_event(bc.tag + "_upgrade_start", string.Empty);
		System.Collections.Hashtable local_data = to_json_data();
		// A zero stage length finishes at once by setting the new class and applying the upgrade
		// reward here. Otherwise input and end_time start the timer that tick watches.
		if (bc.stage_length != 0) {
			local_data["input"] = bc.class_id;
			local_data["end_time"] = Config.scene.server_time + bc.stage_length;
		} else {
			local_data["end_time"] = Config.scene.server_time;
			local_data["input"] = 0;
			local_data["class"] = bc.item_name;
			Config.reward_manager.process_reward("upgrade", bc.costs, json, 1, true);
		}
		if (Config.is_mobile) {
			MonoSingleton<NotificationManager>.Instance.schedule_local_notification(bc.stage_length, 
				LanguageManager.get_key("notification_building_is_upgraded", LanguageManager.get_key(bc.name)),
				bc.item_name, CalendarUnit.Era, 3);
		}
		return local_data;
	}
	
	/// <summary>
	/// Sets the level directly, with no costs, checks or timer.
	/// </summary>
	public override System.Collections.Hashtable process_local_set_object_level(System.Collections.Hashtable json, RequestData request_data) {
		Baseclass bc = ObjectBase.class_level_baseclass(base_class, (int)request_data.data["level"]);
		System.Collections.Hashtable local_data = to_json_data();
		local_data["input"] = 0;
		local_data["end_time"] = Config.scene.server_time;
		local_data["class"] = bc.item_name;
		update_on_upgrade(local_data, bc);
		return local_data;
	}
	
	public override System.Collections.Hashtable process_local_cancel_construction(System.Collections.Hashtable json, RequestData request_data) {
		// Only an active job can be cancelled. The input class's costs go through the cancel
		// reward, and the workers stop.
		if (!is_upgrading) {
			request_data.skip();
			return null;
		}
		 
		int was_upgrade = (int)request_data.data ["upgrade"];
		Baseclass bc = get_input_class ();
		System.Collections.Hashtable local_Data = to_json_data ();
		local_Data ["input"] = 0;
		local_Data ["end_time"] = Config.scene.server_time;
		Config.reward_manager.process_reward ("cancel", bc.costs, json);
		WorkerManager.StopBuilding(this);
		MonoSingleton<SoundManager>.Instance.play("stop_process", base.transform.position);
		// An upgrade flag of 0 marks the object for removal.
		if (was_upgrade == 0) {
			local_Data["remove"] = true;
		}
		if (Config.is_mobile) {
			MonoSingleton<NotificationManager>.Instance.cancel_local_notification(bc.item_name);
		}
		return local_Data;
	}
	/// <summary>
	/// Consumes one unit of the item. On success, end_time drops by the item's stage_length;
	/// otherwise the request is skipped.
	/// </summary>
	public override System.Collections.Hashtable process_local_use_item_on_object(System.Collections.Hashtable json, RequestData request_data) {
		int item_id = (int)request_data.data["item_id"];
		UserItem ui = ItemsManager.by_id(item_id);
		System.Collections.Hashtable local_data = to_json_data();
		if (ItemsManager.add_user_item(json, item_id, -1)) {
			local_data["end_time"] = ((int)local_data["end_time"]) - ui.baseclass.stage_length;
		} else {
			request_data.skip();
			return null;
		}
		return local_data;
	}

	public override System.Collections.Hashtable process_local_move(System.Collections.Hashtable json, RequestData RequestData) {
		int new_x = (int)RequestData.data["new_x"];
		int new_y = (int)RequestData.data["new_y"];
		System.Collections.Hashtable obj_data = to_json_data();
		obj_data["x"] = new_x;
		obj_data["y"] = new_y;
		// For ids of 0 or below, the id is recomputed from the new coordinates and the old one
		// goes in remove_id. Every queued request that uses the old object_id is rewritten, so
		// later commands still find the building.
		if (id <= 0) {
			obj_data["remove_id"] = id;
			obj_data["id"] = ObjectBase.calc_id_from_coordinates (new_x, new_y);
			Config.request_queue.with_commands(null, delegate(RequestData request) {
				if (request.data.ContainsKey("object_id") && (int)(request.data["object_id"]) == id) {
					request.data["object_id"] = obj_data["id"];
				}
			});
		}
		return obj_data;
	}
	
	/// <summary>
	/// Builds a one-object field list with an id from the coordinates. If the class names a produce
	/// target, input and end_time come from it, and a zero-length produce class starts finished.
	/// This replaces json["field"].
	/// </summary>
	public override System.Collections.Hashtable process_local_create(System.Collections.Hashtable json, RequestData request_data) {
		Baseclass bc = ObjectBase.class_baseclass_from_name(request_data.data["class"] as string);
		int new_x = (int)request_data.data["x"];
		int new_y = (int)request_data.data["y"];
		
		System.Collections.Hashtable child_data = new System.Collections.Hashtable();
		ArrayList objs = new ArrayList();
		System.Collections.Hashtable obj_data = new System.Collections.Hashtable();
		obj_data["x"] = new_x;
		obj_data["y"] = new_y;
		obj_data["end_time"] = Config.scene.server_time + bc.stage_length;
		obj_data["id"] = ObjectBase.calc_id_from_coordinates(new_x, new_y);
		obj_data["class"] = request_data.data["class"];
		if (!string.IsNullOrEmpty (bc.produce)) {
			Baseclass produce = ObjectBase.class_baseclass_from_name (bc.produce);
			if (produce.stage_length != 0) {
				obj_data ["input"] = produce.class_id;
				obj_data ["end_time"] = Config.scene.server_time + produce.stage_length;
			} else {
				obj_data ["end_time"] = Config.scene.server_time;
				obj_data ["input"] = 0;
			}
		}
		
		objs.Add(obj_data);
		child_data["content"] = objs;
		json["field"] = child_data;
		
		MonoSingleton<SoundManager>.Instance.play("build_start");
		
		return json;
	}
	
	public override void play_death_sound() {
		// Footprints 3 or more wide play the large explosion sound; any other width plays the
		// small one.
		if (width >= 3) {
			MonoSingleton<SoundManager>.Instance.play("large_explosion", object_transform.position);
		} else {
			MonoSingleton<SoundManager>.Instance.play("small_explosion", object_transform.position);
		}
	}
	
	/// <summary>
	/// Event type 4 kills the building with a null killer. An "upgrade" event of type 6 restores
	/// the upgrading look: end_time is set to int.MaxValue so is_upgrading stays true, input is set
	/// to the produce class id or 0, and on_materials_loaded reapplies the visuals.
	/// </summary>
	public override void play_event(ReplayEvent ev) {
		base.play_event(ev);
		if (ev.type == 4) {
			die(null);
		} else
		if (ev.type == 6) {
			if ((string)ev.value_s == "upgrade") {
				state = State.upgrading;
				end_time = int.MaxValue;
				input = string.IsNullOrEmpty(base_class.produce) ? 0 : ObjectBase.class_baseclass_from_name(base_class.produce).class_id;
				on_materials_loaded();
			}
		}
	}
	
	/// <summary>
	/// Records the type-6 "upgrade" event that play_event consumes.
	/// </summary>
	public void record_upgrade_effects(){
		if (is_upgrading) {
			records_event (new ReplayEvent (6, "upgrade"));
		}
	}
	
	public override void on_over(BaseTool tool){
		add_selection_circle();
	}
	
	public override void on_out(BaseTool tool){
		remove_selection_circle();
	}
	
	/// <summary>
	/// Circle scaled to the unrotated class width on both axes. It is red for other players'
	/// buildings when the viewer is not the player, and green otherwise.
	/// </summary>
	private void add_selection_circle(){
		float size = base_class.width * Config.CELL_SIZE;
		_selection = ResourcesManager.GetInstatinatedPrefab("Prefubs/Misc/unit_selection");
		_selection.transform.parent = object_transform;
		_selection.transform.localPosition = Vector3.zero;
		_selection.renderer.material.SetColor("_TintColor", (!Config.is_player_user() && player != 0) ? Color.red : Color.green);
		_selection.transform.localScale = new Vector3(size, 1f, size);	
	}
	
	private void remove_selection_circle(){
		if (_selection != null){
			Destroy(_selection);
			_selection = null;
		}
	}

	#region ISpeedUpTarget implementation
	/// <summary>
	/// Seconds the user's current gold can buy.
	/// </summary>
	public virtual int speed_up_seconds
	{
		get {
			return CostsManager.get_seconds_for_gold (Config.app_user.gold);
		}
	}
	
	/// <summary>
	/// item_id carries this class's id; process_local_speedup reads it for the notification id.
	/// </summary>
	public virtual void speed_up ()
	{
		Config.request_queue.add_queued_command("speedup", new System.Collections.Hashtable() {
			{"object_id", id},
			{"item_id", base_class.class_id}
		});
	}
	#endregion
}
