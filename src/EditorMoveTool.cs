/*
 * Ending a drag re-adds the last moved object to the field, and selection succeeds only if the
 * object's execute_editor_tool returns true.
 */
using UnityEngine;

public class EditorMoveTool : NMoveTool {

	public EditorMoveTool(){
	}

	protected override void end_move( ){

		if (_last_obj == null)
			return;
		// 添加对象：主要目的是为了将残留的 object 物体删除
		field.add_object( _last_obj, AddObjectDlag.CHECH_BUILD_ZONE );
	}

	protected override bool is_success_select( ObjectBase obj ){

		return obj.execute_editor_tool();
	}
}
