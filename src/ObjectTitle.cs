/*
 * Shows the name, status and level label that float above a field object, with the level taken
 * from the source that fits the object's kind.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;


public class ObjectTitle : ObjectGuiElement {
	
	public UILabel title;
	public UILabel level;
	public UILabel status;
	
	private ObjectBase obj;

    public override void init(ObjectBase obj) {
		base.init (obj);
		this.obj = obj;
		this.refresh ();
	}
    
    protected override Vector3 obj_position {
        // Places the title 10 units above the object's transform.
        get { return (this._object.object_transform.position) + Vector3.up * 10; }
    }

    public override void refresh() {
		this.title.text = obj.base_class.name;
		this.status.text = obj.get_status_text();
        // Decor and level-0 classes hide the level label.
        if (obj.is_decor || obj.base_class.level == 0) {
			level.gameObject.SetActive(false);
		} else {
            int lvl = 0;
            if(obj is HeroBase){
                // When the current user is the player, player 0 is looked up instead of the
                // object's own player.
                int player = Config.is_player_user()? 0 : obj.player;
                lvl = HeroesManager.player_hero_by_id(obj.base_class.class_id, player).Level;
            } else if(obj is UnitBase) {
                Baseclass obj_class = obj.base_class;
                // Units use flag 0 when the current user is the player, and 1 otherwise.
                int enemy_flag = Config.is_player_user()? 0 : 1;
                lvl = UpgradesManager.get_unit_level(obj_class, enemy_flag);
            } else {
                lvl = obj.base_class.level;
            }
			this.level.text = LanguageManager.get_key("level")+" " + lvl;				
		}

	}
}
