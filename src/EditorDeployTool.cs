/*
 * Runs unit placement in the editor. init builds a placeholder object from the sub-tool, shows its
 * buy menu with a cancel button, and float moves drag that placeholder. place_unit creates real
 * units on allowed spots, at most one per 0.2 seconds, and process_destroy removes the
 * placeholder.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Editor专用
/// </summary>
public class EditorDeployTool : DeployTool {

	protected ObjectBase _buy_object;

	public EditorDeployTool(){
	}

	public override void init( Baseclass sub_tool, Hashtable prms = null){

		_sub_tool = sub_tool;

		init_cursor();

		// 配置假对象
		_buy_object = (ObjectBase)sub_tool.get_new_instance();
		_buy_object.player = 1;
		_buy_object.id = -2147483647;
		_buy_object.load_prefab();
		
		// 显示buy菜单
		ObjectMenu gui_menu = Config.gui_manager.show_menu_for_object(_buy_object);

		// 添加取消菜单
		gui_menu.add_cancel_buy_button();
	}

	public override void process_float_move( float x, float y ){
		
		base.process_float_move( x, y );
		
		_buy_object.set_world_position( x, y );
	}

	protected override void place_unit( float x, float y ){

		if( field.can_place_deploy_unit(x,y) && _place_timer < Time.time ){
		
			UnitBase unit = _sub_tool.get_new_instance() as UnitBase;
			// New ids continue past the field's max_id, offset by the editor manager's counter.
			unit.id = Config.field.max_id + MonoSingleton<EditorManager>.Instance.next_object_id;
			unit.set_position( x, y );

			unit.player = 1;
			
			Config.field.add_object( unit, AddObjectDlag.CHECH_BUILD_ZONE );
			
			// Any click within 0.2 seconds of the last placement fails the timer check above.
			_place_timer = Time.time + 0.2f;	// 间隔0.2秒
		}
	}

	public override void process_destroy(){

		base.process_destroy();
		
		// 删除没放置的虚拟对象
		if( _buy_object ){
		
			DestroyImmediate( _buy_object.gameObject );
		}
	}
}
