/*
 * Drives a selected unit from player input. init selects the unit from prms["unit"] and dispatches
 * "hero_start_controll". An accepted click either targets a player-1 object under the pointer or
 * moves the unit to a valid deploy cell, then dispatches "hero_command". update drops the tool
 * once the unit is gone, clears the attack highlight after 0.8 s and tracks hover with
 * on_over/on_out. process_mouse_down must come before process_click so the tap check uses that
 * press's position and time.
 */
using System.Collections;
using UnityEngine;


public class UnitTool : BaseTool
{
    private UnitBase     _unit                = null;
    private ObjectBase   _current_target      = null;
    private ObjectBase   _current_over_target = null;
    /// <summary>
    /// Seconds accumulated since the current attack highlight was applied. Reset to 0 whenever a
    /// new target is highlighted.
    /// </summary>
    private float        _highlight_timer     = 0;
    private float        start_pos_x;
    private float        start_pos_y;
    private float        start_time;
    /// <summary>
    /// Marker spawned at a move destination. Destroyed on the next accepted click.
    /// </summary>
    private AutoDestroyEffect _cur_target_effect = null;
    

    public UnitTool()
    {
    }

    public override void process_mouse_down(float x, float y)
    {
        start_pos_x = x;
        start_pos_y = y;
        start_time  = Time.time;
    }

    /// <summary>
    /// Deselects the old unit before selecting the new one, so re-selecting the same unit calls
    /// on_deselect and then on_select on it. Passing null leaves nothing selected.
    /// </summary>
    private void select_unit(UnitBase new_unit)
    {
        if (_unit != null)
        {
            _unit.on_deselect(this);
        }

        if (new_unit != null)
        {
            _unit = new_unit;
            _unit.on_select(this);
        }
        else
        {
            _unit = null;
        }
    }

    override public void init(Baseclass sub_tool, Hashtable prms = null)
    {
        UnitBase tmp_unit   = prms["unit"] as UnitBase;
        // A missing or dead unit switches the field back to the "none" tool without dispatching
        // any event.
        if ( !tmp_unit || tmp_unit.is_dead)
        {
            Config.field.set_tool("none");
            return;
        }

        select_unit(tmp_unit);
        Config.scene.global_dispatcher.dispatchEvent(new SimpleEvent("hero_start_controll"));
    }

    private ObjectBase get_target_under_mouse()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Collects every collider under the pointer, not just the nearest.
        RaycastHit[] hits = Physics.RaycastAll(ray);
        if (hits.Length == 0)
            return null;

        ObjectBase new_obj = null;
        ObjectBase hero = null;
        foreach (RaycastHit h in hits)
        {
            ObjectBase tmp_obj = h.collider.GetComponent<ObjectBase>();
            if (tmp_obj == null)
                continue;

            // Only player-1 objects that are not natural count. A UnitBase wins at once and ends
            // the scan. Otherwise the last matching non-unit hit is kept, which depends on the
            // order RaycastAll returns the hits.
            if (tmp_obj.player == 1 && ! tmp_obj.is_natural)
            {
                if (tmp_obj is UnitBase)
                {
                    hero = tmp_obj;
                    break;
                }
                else
                {
                    new_obj = tmp_obj;
                }
            }
        }

        return  hero ? hero : new_obj;
    }

    public override void process_float_move(float x, float y)
    {
    }

    public override void process_click(float x, float y)
    {
        // Tap check: a click 0.1 s after the press that moved 0.6 on x counts as a drag and is
        // ignored. A press held 0.25 s or longer is accepted whatever the movement.
        float dt = Time.time - start_time;
        if (dt < 0.25f)
        {
            if (Mathf.Abs(start_pos_x - x) > 0.5f || Mathf.Abs(start_pos_y - y) > 0.5f)
            {
                return;
            }
        }
        
        if (!_unit)
            return;

        if (_cur_target_effect)
        {
            _cur_target_effect.destroy();
        }

        ObjectBase o_obj = get_target_under_mouse();
        if (o_obj)
        {
            _unit.ai.current_target = o_obj;
            _unit.ai.primary_target = o_obj;
            // A unit that cannot attack gets a fresh path toward the target. Otherwise it is
            // stopped with stop(false), keeping the targets just set.
            if (!_unit.ai.can_attack)
            {
                _unit.reset_path();
                _unit.go_to(o_obj, true);
            }
            else
            {
                _unit.stop(false);
            }

            // Moves the attack highlight from the previous target to the new one, so at most one
            // object carries it.
            if (_current_target)
            {   
                MaterialsManager.unattack_highlight_object(_current_target);
            }
            _current_target = o_obj;
            MaterialsManager.attack_highlight_object(_current_target);
            _highlight_timer = 0;
        }
        else
        {
            _unit.ai.current_target = null;
            _unit.ai.primary_target = null;

            // Clears both targets first. x and y are scaled by CELL_SIZE into world x and z at
            // ground level, and the unit moves only if the field accepts that spot.
            if (Config.field.can_place_deploy_unit(x, y))
            {
                Vector3 vc = new Vector3(x * Config.CELL_SIZE, 0, y * Config.CELL_SIZE);
                _unit.go_to(vc, true);
                _cur_target_effect = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/unit_target", 1.5f);
                _cur_target_effect.cachedTransform.position = vc;
            }
        }

        // Sent for every accepted click with a live unit, even when nothing was hit and no move
        // was ordered.
        Config.scene.global_dispatcher.dispatchEvent(new SimpleEvent("hero_command"));
    }

    public override void process_destroy()
    {
        if (_unit != null)
        {
            // Notifies the unit by SendMessage instead of select_unit, and leaves _unit set.
            _unit.SendMessage("on_deselect", this);
        }

        if (_current_target)
        {   
            MaterialsManager.unattack_highlight_object(_current_target);
        }

        if (_current_over_target)
        {
            _current_over_target.on_out(this);
        }
    }


    override public void update()
    {   
        if (!_unit)
        {
            Config.field.set_tool("none");
            return; 
        }
        
        // The timer sums Time.deltaTime, so the highlight clears about 0.8 s after it was set,
        // whatever the frame rate. While no target is set the timer keeps growing, until a new
        // target resets it.
        if (_highlight_timer > 0.8f && _current_target)
        {
            MaterialsManager.unattack_highlight_object(_current_target);
            _current_target = null;
        }
        else
        {
            _highlight_timer += Time.deltaTime;
        }

        ObjectBase o_obj = get_target_under_mouse();
        // Calls on_out on the old hover object before on_over on the new one. When nothing is
        // under the pointer, no object is left hovered.
        if (_current_over_target && o_obj != _current_over_target)
        {
            _current_over_target.on_out(this);
            _current_over_target = null;
        }

        if (o_obj != _current_over_target)
        {
            _current_over_target = o_obj;
            if (_current_over_target)
                _current_over_target.on_over(this);
        }
    }

}
