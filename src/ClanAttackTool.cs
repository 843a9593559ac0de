/*
 * Spawns a clan-attack unit where the player taps, refuses cells the safe-zone manager flags, then
 * queues the server command and switches the tool off.
 */
using UnityEngine;

public class ClanAttackTool : AttackTool {
    
    protected override void place_unit (float x, float y)  {
        if (Config.safe_zone_manager.contains ( (int)x, (int)y)==1) {
			Config.gui_manager.spawn_error_text (LanguageManager.get_key ("attack_to_close"));
			Config.safe_zone_manager.start_fade();
			return;
		}

        // The checks use truncated cell coordinates, but set_position below still gets the
        // original float values.
        if (Config.field.can_place ((int)x, (int)y, AddObjectDlag.CHECH_PLAY_ZONE) && _place_timer < Time.time) {
            AttackManager.Instance.check_attack();
            Baseclass b = ObjectBase.class_baseclass_from_name("HumanClanAttackObject");
            UnitBase unit = b.get_new_instance() as UnitBase;
            unit.set_position(x, y);
            unit.player = Config.current_player;
            unit.init();
            Config.field.add_unit_object(unit, AddObjectDlag.CHECH_BUILD_ZONE);
            
            Config.request_queue.add_queued_command("use_clan_attack");
            
            
            AttackManager.Instance.AddClanAttackItem(b.class_id);

            Config.field.set_tool("none");
        }
    }

}
