/*
 * Places a building straight into the editor field on click, without the worker, limit or server
 * steps of the buy flow, and gives it an editor id and player 1.
 */
using UnityEngine;


public class EditorBuyTool : MBuyTool {
	override public void process_click (float x, float y) {
		if(Config.field.can_place(this._buy_object as BuildingBase, AddObjectDlag.CHECH_BUILD_ZONE)) {
			
			Baseclass sub_tool = _sub_tool;
			
			// A build-site preview is replaced by the class it produces.
			if((_buy_object as BuildingBase).is_buildsite)
				sub_tool = ObjectBase.class_baseclass_from_name(_sub_tool.produce);
			
			BuildingBase new_obj = sub_tool.get_new_instance() as BuildingBase;
			new_obj.id = Config.field.max_id + EditorManager.Instance.next_object_id;
			new_obj.x = _buy_object.x;
			new_obj.player = 1;
			new_obj.y = _buy_object.y;

			if (new_obj is ChargableTurretBase)
				new_obj.output = new_obj.base_class.capacity;
			
			Config.field.add_bld_object (new_obj, AddObjectDlag.CHECH_BUILD_ZONE, true);
		}
	}
}
