/*
 * A chargeable turret used as a mine, kept hidden from non-player users while in INITIAL state.
 * Starting an attack uses a charge, stops attacking, enters EXPLODE, registers for replay and
 * shows the prefab. FixedUpdate then counts down attack_delay, and Explode looks up enemy targets,
 * places the effect and hides the prefab. Replay events 15 and 6 "explode" play back the showing
 * and hiding. Any hit that is not AOE makes the trap destroy itself.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class TrapControllerBase : ChargableTurretBase
{
    protected enum AttackState
    {
        LOAD,
        INITIAL,
        EXPLODE,
        DONE,
    }

    /// <summary>
    /// Holds the enum's first value, LOAD, until on_prefab_loaded sets INITIAL; EXPLODE and DONE
    /// follow once the mine triggers.
    /// </summary>
    protected AttackState m_state;

    public override int object_mask(int caster_player)
    {
        // Enemies see the mine object type, and the owner gets mask 0.
        return (player != caster_player) ? (int)BaseObjectType.MINE : 0;
    }

    public override bool is_hidden()
    {
        // Hide mines from enemies
        return !Config.is_player_user() && m_state == AttackState.INITIAL;
    }

    /// <summary>
    /// An empty hook that subclasses override to spawn their explosion effect.
    /// </summary>
    protected virtual void PlaceEffectAt(Vector3 position)
    {
        return;
    }

    protected override void start_attack_animation()
    {
        use_charge();
        stop_attack();
        m_state = AttackState.EXPLODE;
        // The countdown starts at attack_delay, which is 1 here.
        _explode_timer = attack_delay;

        // Registered so that its events are kept for replay.
        ReplayManager.Instance.register_object_replay(this);

        records_event(new ReplayEvent((sbyte)15, null));
        
        Show();
    }

    public override float attack_delay{ get {return 1;} }

    protected override Vector2 substrate_style { get { return BuildingShadowManager.NONE; } }
    protected override Vector2 shadow_style { get { return BuildingShadowManager.NONE; } }
    public override bool is_natural { get{ return true; } }
    
    public override void on_prefab_loaded()
    {
        base.on_prefab_loaded();
        m_state = AttackState.INITIAL;
        // The prefab starts inactive whenever is_hidden is true.
        _prefab.gameObject.SetActive(!is_hidden()); 
    }

    private float _explode_timer = 0.0f;

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (m_state == AttackState.EXPLODE)
        {
            // Counts down by the step time; with attack_delay 1 and a 0.02 s step, that takes 50
            // steps.
            _explode_timer -= Time.deltaTime;
            if (_explode_timer <= 0.0f)
            {
                // DONE is set before Explode, so the countdown branch cannot fire a second time.
                m_state = AttackState.DONE;
                Explode();
            }
        }
    }

    protected virtual void Explode()
    {
        records_event(new ReplayEvent((sbyte)6, "explode"));

        // Uses the opponent's layer through 1 - player, which assumes player is 0 or 1.
        int mask = 1 << Config.PLAYER_LAYERS[1 - player];
        LookupTargetsAndFire(mask);
        
        PlaceEffectAt(object_transform.position);
        
        _prefab.gameObject.SetActive(false);
    }

    /// <summary>
    /// An empty hook that subclasses override to find targets in the mask and damage them.
    /// </summary>
    protected virtual void LookupTargetsAndFire(int mask)
    {
    }

    protected virtual void Show()
    {
        _prefab.gameObject.SetActive(true);
    }

    public override void play_event(ReplayEvent ev)
    {
        switch (ev.type)
        {
            case 15:
                base.play_event(ev);
                Show();
                break;
            // Replay repeats the visible part of Explode without recording or looking up targets.
            case 6:
                switch (ev.value_s)
                {
                    case "explode":
                        PlaceEffectAt(object_transform.position);
                        _prefab.gameObject.SetActive(false);
                        break;
                }
                break;
            default:
                base.play_event(ev);
                break;
        }
    }

    public override void add_collider()
    {
        BoxCollider box = gameObject.AddComponent<BoxCollider>();

        // The box covers the footprint in cells minus padding and is one cell tall, centered half
        // a cell up so its base sits on the ground.
        box.size = new Vector3(Config.CELL_SIZE * base_class.width - bounds_padding, Config.CELL_SIZE,
            Config.CELL_SIZE * base_class.height - bounds_padding);
        box.center = new Vector3(0.0f, 0.5f * Config.CELL_SIZE, 0.0f);
    }

    public override void hit(HitInfo hit_info)
    {
        // resist only aoe
        if (hit_info.hit_type == HitType.AOE)
            return;

        // Any non-AOE hit makes the trap destroy itself and spawn smoke.
        suicide();
            base.spawn_smoke();
    }

    public override Hashtable process_local_create(Hashtable json, RequestData request_data)
    {
        // Builds, on the client, a field response holding one building at the requested cell.
        Baseclass base_class = ObjectBase.class_baseclass_from_name(request_data.data["class"] as string);
        int x = (int)request_data.data["x"];
        int y = (int)request_data.data["y"];
        Hashtable field = new Hashtable();
        ArrayList buildings = new ArrayList();
        Hashtable building = new Hashtable();
        building["x"] = x;
        building["y"] = y;
        building["end_time"] = Config.scene.server_time + base_class.stage_length;
        // The id comes from the cell coordinates.
        building["id"] = ObjectBase.calc_id_from_coordinates(x, y);
        building["class"] = request_data.data["class"];
        building["end_time"] = Config.scene.server_time;
        // A new trap starts with output at full capacity.
        building["output"] = base_class.capacity;
        buildings.Add(building);
        field["content"] = buildings;
        json["field"] = field;
        SoundManager.Instance.play("build_start");
        return json;
    }

    /// <summary>
    /// After a successful tool action, a reactivate button is added to the open menu when mines
    /// have a positive recharge cost.
    /// </summary>
    public override bool execute_tool()
    {
        var result = base.execute_tool();
        if (result)
        {
            int recharge_cost = 0;
            recharge_cost = MinesRechargeManager.Instance.get_total_recharge_cost();
            if (recharge_cost > 0 && _current_menu != null)
            {
                _current_menu.add_reactivate_mines_button(recharge_cost);
            }
        }
        return result;
    }
}
