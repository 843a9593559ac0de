/*
 * Deploys the player's hero onto the field. init copies the hero's level, power-up level and an
 * optional callback. place_unit rejects safe-zone cells, creates the hero unit with those levels,
 * records it with the attack manager, turns the tool off and dispatches hero_deployed.
 */
using UnityEngine;
using System.Collections;
using Object = System.Object;

public class HeroAttackTool : AttackTool {
  
    protected HeroItem _hero;
    private int level;
    private int powerup_level;
    protected UnitAttackDelegate callback;

    override public void init (Baseclass sub_tool, Hashtable prms) {
        // prms must be non-null and hold a hero. The levels are read once here, so place_unit uses
        // the values from when the tool was selected.
        _hero = prms["hero"] as HeroItem;
        callback = prms["callback"] as UnitAttackDelegate;
        level  = _hero.Level;
        powerup_level = _hero.PowerUp;
        base.init(sub_tool, prms);
    }
    

    protected override void place_unit (float x, float y)  {
        if (Config.safe_zone_manager.contains ( (int)x, (int)y)==1) {
			Config.gui_manager.spawn_error_text (LanguageManager.get_key ("attack_to_close"));
			Config.safe_zone_manager.start_fade();
			return;
		}

        if(Config.field.can_place((int)x, (int)y, AddObjectDlag.CHECH_PLAY_ZONE)) {
            AttackManager.Instance.check_attack();
            HeroBase unit = _hero.BaseClass.get_new_instance() as HeroBase;
            unit.set_position(x, y);
            unit.player = Config.current_player;
            unit.level = level;
            unit.powerup_level = powerup_level;

            Config.field.deploy_unit(unit, -1);

            AttackManager.Instance.AddAttackItem(_hero.BaseClass.class_id);
            AttackManager.Instance.AddHeroAttack(unit, Config.app_user.user_id);
            Config.field.set_tool("none");
            Config.scene.global_dispatcher.dispatchEvent(new SimpleEvent("hero_deployed"));
            // The callback is optional and receives the created hero unit after deployment.
            if (callback != null)
                callback(unit);
        }
    }

}
