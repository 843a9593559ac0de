/*
 * Handles mouse input while a battle is being set up: a quick click places one unit from the
 * selected item, and holding the button turns into continuous deployment while the pointer moves.
 * process_mouse_down arms the timers, update switches a held press into deploy mode and places
 * units on a cooldown, process_float_move either cancels that switch when the pointer drags or
 * tracks the deploy position, and process_mouse_up handles a single click. place_unit spawns the
 * unit, queues a use_item request and drops the selected tool once the item's count is used up.
 */
using System.Collections;
using Statistics;
using UnityEngine;

/// <summary>
/// While _deploying is true, can_drag reports false.
/// </summary>
public class AttackTool : BaseTool
{
    /// <summary>
    /// Grid coordinates at mouse down. process_mouse_up compares against them to tell a click from
    /// a move.
    /// </summary>
    private float _last_x;
    private float _last_y;
    protected bool _mouse_down;
    protected bool _deploying;
    protected float _drag_timer;
    protected float _place_timer;
    protected float _click_timer;

    protected Vector3 _start_mouse_position;
    /// <summary>
    /// Position used for repeated placement. Mouse down stores it scaled by CELL_SIZE, and update
    /// divides by CELL_SIZE before placing.
    /// </summary>
    protected float _old_x;
    protected float _old_y;
    /// <summary>
    /// Inventory entry whose count limits how many units can be placed. It is set only when init
    /// receives a "user_item" parameter.
    /// </summary>
    protected UserItem _user_item;
    /// <summary>
    /// Class the placed units are created from. Set to null once the item runs out, which stops all
    /// further placement.
    /// </summary>
    protected Baseclass _sub_tool;
    /// <summary>
    /// Filled only while place_unit runs, by CheckUnitsCount.
    /// </summary>
    private int units_in_queue;
    protected Transform _cursor;
    protected Material _cursor_material;

    public override void init(Baseclass sub_tool, Hashtable prms = null)
    {

        if (prms != null)
        {
            _user_item = prms["user_item"] as UserItem;
        }
        _sub_tool = sub_tool;
    }

    public override void process_mouse_down(float x, float y)
    {
        _last_x = x;
        _last_y = y;
        _old_x = x * (float)Config.CELL_SIZE;
        _old_y = y * (float)Config.CELL_SIZE;
        _deploying = false;
        _mouse_down = true;
        // A press held longer than 0.3 s becomes deployment in update, unless process_float_move
        // cancels it first.
        _drag_timer = Time.time + 0.3f;
        _click_timer = Time.time;

        _start_mouse_position = Input.mousePosition;
    }

	public virtual bool process_revert_unit()
	{
		// Returns true only when a non-hero unit is found, whether it was queued or refused for
		// lack of room. The hero branch queues its command and then reaches the final return
		// false.
		UnitBase unit = field.get_unit_at_mouse();

		if (unit != null)
		{
			if (unit.base_class.shoppable && unit.base_class.get_param<string>("_shop_department") == "heroes")
			{
				Config.request_queue.add_queued_command("revert_hero", new Hashtable
				                                                       {
				                                                       	{"hero_id",  unit.base_class.class_id},
				                                                       	{"x",  unit.transform.position.x},
				                                                       	{"y",  unit.transform.position.z},
				                                                       });
			}
			else
			{
				// Example: 18 size used, unit size 2, capacity 20 gives 20 <= 20, so the revert is
				// queued. At size 3 the error text is shown instead.
				if (UnitsCapacityManager.get_total_alive_units_size() + unit.base_class.size <= UnitsCapacityManager.get_total_units_capacity())
				{
					Config.request_queue.add_queued_command("revert_unit", new Hashtable
					                                                       {
					                                                       	{"item_id",  unit.base_class.class_id},
					                                                       	{"x",  unit.transform.position.x},
					                                                       	{"y",  unit.transform.position.z},
					                                                       	{"defence_data", DefenceUnitsManager.defence_string}
					                                                       });
					return true;
				}

				Config.gui_manager.spawn_error_text(LanguageManager.get_key("not_enough_size_in_camp"));
				return true;
			}
		}
		return false;
	}

    public override void process_mouse_up(float x, float y)
    {
        _mouse_down = false;
        _deploying = false;

        // A release more than half a cell away from the press on either axis counts as a move, and
        // nothing is placed.
        if (Mathf.Abs(_last_x - x) > 0.5f || Mathf.Abs(_last_y - y) > 0.5f)
        {
            return;
        }

        if (_sub_tool == null)
        {
            return;
        }

        // Only a release within 0.2 s of the press counts as a click.
        if (_click_timer + 0.2f > Time.time)
        {
            place_unit(x, y);
        }
    }

    public override void update()
    {
        if (_mouse_down)
        {
            // On the frame the drag timer expires, only _deploying is set. Placement starts on a
            // later frame.
            if (_sub_tool != null && _deploying && Time.time > _place_timer)
            {
                // Units per second follow from the item's _deploy_cooldown, or 0.065 s (about 15
                // per second) when it has none.
                var cooldown = _sub_tool.get_param<float>("_deploy_cooldown", 0.065f);
                place_unit(_old_x / (float)Config.CELL_SIZE, _old_y / (float)Config.CELL_SIZE);
                _place_timer = Time.time + cooldown;
                return;
            }
            else
            {
                if (Time.time > _drag_timer)
                {
                    _deploying = true;
                }
            }
        }
    }

    public override void process_float_move(float x, float y)
    {
        if (_mouse_down)
        {
            if (!_deploying)
            {
                // A squared screen distance of 125 is roughly 11 pixels. Beyond that, the press is
                // treated as a drag and can never turn into deployment.
                if ((Input.mousePosition - _start_mouse_position).sqrMagnitude > 125)
                {
                    _drag_timer = float.MaxValue;
                }
            }
            if (_deploying)
            {
                _old_x = x;
                _old_y = y;
            }
        }
    }

    public override bool can_drag
    {
        get
        {
            return !_deploying;
        }
    }

    protected virtual void place_unit(float x, float y)
    {
        // A result of 1 from the safe zone check refuses the placement and makes the zone fade
        // visibly.
        if (Config.safe_zone_manager.contains((int)x, (int)y) == 1)
        {
            Config.gui_manager.spawn_error_text(LanguageManager.get_key("attack_to_close"));
            Config.safe_zone_manager.start_fade();
            return;
        }

        // The _place_timer check also applies to clicks, so a click right after a deploy step can
        // be ignored.
        if (field.can_place((int)x, (int)y, AddObjectDlag.CHECH_PLAY_ZONE) && _place_timer < Time.time)
        {
            AttackManager.Instance.check_attack();

			UnitBase item = _sub_tool.get_new_instance() as UnitBase;
			item.set_position(x, y);
			item.player = Config.current_player;
			field.deploy_unit(item, -1);

            // Counts the use_item requests already queued for this item, via CheckUnitsCount.
            // Example: count 3 with 2 queued gives 3 - 1 <= 2, so this is the last unit and the
            // tool is released before this request is added.
            units_in_queue = 0;

            Config.request_queue.with_commands("use_item", CheckUnitsCount);
            // если был последний тюлень (дексолит последний или другой тюлень последний)
            if ((_user_item.count <= 1) ||
                (_user_item.count - 1 <= units_in_queue))
            {
                _sub_tool = null;
                _mouse_down = false;
            }
            Config.request_queue.add_stackable_command("use_item",
                new Hashtable() { { "item_id", _user_item.item_id } });
            Config.gui_manager.refresh_gui();

            AttackManager.Instance.AddAttackItem(_user_item.item_id);
        }
    }
    
    /// <summary>
    /// Assumes every request it sees carries an int "item_id".
    /// </summary>
    private void CheckUnitsCount(RequestData r)
    {
        if ((int)r.data["item_id"] == _user_item.item_id)
        {
            units_in_queue++;
        }
    }
}
