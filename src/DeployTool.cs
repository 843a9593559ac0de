/*
 * Deploys an owned unit item as a base defender. A deploy_unit request is queued only when none is
 * pending, the field accepts the spot, the cooldown has passed, the unit can defend and there is
 * enough protector capacity.
 */
using UnityEngine;
using System.Collections;

public class DeployTool : AttackTool {

	private UnitBase _unit;

	public override void init (Baseclass sub_tool, Hashtable prms = null) {
		if(prms==null || sub_tool==null)
			return;

		_user_item = prms["user_item"] as UserItem;
		_sub_tool = sub_tool;
	}

	protected void init_cursor(){
		_cursor = ResourcesManager.GetInstatinatedPrefab("Prefubs/Misc/" + "attack_cursor").transform;
		_cursor.localScale = _cursor.localScale*0.5f;
		_cursor_material = _cursor.renderer.sharedMaterial;
	}

	protected override void place_unit (float x, float y)  {
		bool has_command = false;

		// Any deploy_unit request already in the queue sets has_command and blocks another one.
		Config.request_queue.with_commands("deploy_unit",delegate(RequestData r) {
			has_command = true;			
		});


		if(!has_command && Config.field.can_place_deploy_unit(x, y) && _place_timer < Time.time) {
			// The 0.2 second cooldown is set before the checks below, so a rejected attempt also
			// delays the next one.
			_place_timer = Time.time+0.2f;
			// Capacity example: 18 current plus an item of size 3 gives 21, which is refused
			// against 20 slots; 17 + 3 = 20 is allowed.
			float units_size      = DefenceUnitsManager.total_size + _user_item.baseclass.size;
			float protector_slots = UnitsCapacityManager.get_total_units_protectors_capacity();
            bool  res = _user_item.baseclass.can_to_be_defender;
            if (!res)
            {
                var text = getTextIsntDefender(_user_item.baseclass.item_name);
                Config.gui_manager.spawn_error_text(text);
				return;
			}
            if (units_size > protector_slots)
            {
				Config.gui_manager.spawn_error_text(LanguageManager.get_key("not_enough_size_for_defenders"));
				return;
			}
			Config.request_queue.add_queued_command("deploy_unit",new Hashtable{{"item_id",_user_item.item_id},{"x",(int)(x*Config.CELL_SIZE)},{"y",(int)(y*Config.CELL_SIZE)}});
		}
	}

    /// <summary>
    /// Maps the known unit class names to localized error keys; any other name is returned
    /// unchanged as the message text.
    /// </summary>
    string getTextIsntDefender(string unitType)
    {
        var text = unitType;
        switch (unitType)
        {
            case "HumanShoker":
                text = LanguageManager.get_key("error_shoker_not_defender");
                break;
            case "HumanSniper":
                text = LanguageManager.get_key("error_sniper_not_defender");
                break;
            case "HumanThief":
                text = LanguageManager.get_key("error_thief_not_defender");
                break;
            case "HumanBomber":
                text = LanguageManager.get_key("error_bomber_not_defender");
                break;
            case "HumanChemist":
                text = LanguageManager.get_key("error_chemist_not_defender");
                break;
            case "HumanHealer":
                text = LanguageManager.get_key("error_healer_not_defender");
                break;
            case "HumanAssassin":
                text = LanguageManager.get_key("error_assassin_not_defender");
                break;
      }
        return text;
    }

	public override void process_float_move (float x, float y) {
		if(_mouse_down) {
			if(!_deploying) {
				// The squared pixel distance is compared, so the threshold is about 11.2 pixels
				// (the square root of 125) from where the press started.
				if((Input.mousePosition - _start_mouse_position).sqrMagnitude>125) {
					_drag_timer = float.MaxValue;
				}
			}
			
			if(_deploying) {
                _old_x = x;
                _old_y = y;
            }
		}		
	}

	public override void process_mouse_down (float x, float y) {
		if(process_revert_unit()) return;
		
		base.process_mouse_down (x, y);
		// Resets _mouse_down after the base handler, so the drag handling in process_float_move
		// stays inactive until the flag is set again.
		_mouse_down = false;
		
	}
}
