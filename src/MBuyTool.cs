/*
 * Drives buying a new building. A preview follows the pointer on a grid highlight tinted by
 * whether it can be placed. Accepting checks workers and the per-tag limit, then adds a
 * placeholder building and queues a create command. process_destroy undoes what init set up, and
 * pressing the mouse pauses the following until release.
 */
using UnityEngine;
using System.Collections;
using System;
using Object = UnityEngine.Object;

public class MBuyTool : BaseTool
{
    private GameObject _arrows;
    
    protected Transform _cursor;
    protected ObjectBase _buy_object;
    protected Baseclass _sub_tool;
    protected Material _material;
    private bool _moving;
    
    private int _prev_wall_x;
    private int _prev_wall_y;
    private int _next_wall_x;
    private int _next_wall_y;
    
    public MBuyTool()
    {
        _cursor = ((GameObject) Object.Instantiate(
            Resources.Load("Prefubs/Misc/highlight"))).transform;
        ParentManager.set_temp_parent(_cursor);
        _material =
            ((MeshRenderer) _cursor.GetComponent<MeshRenderer>()).sharedMaterial;
    }
    
    public override void init (Baseclass sub_tool, Hashtable prms = null) {
        Config.safe_zone_manager.show();
        _sub_tool = sub_tool;
        Vector2 coords = Config.field.get_current_center_coords();
        
        _buy_object = sub_tool.get_new_instance();
        _buy_object.player = 1;
        // The preview gets Int32.MinValue + 1, which keeps it apart from the placeholder building
        // id Int32.MinValue used in proceed_construcion.
        _buy_object.id = Int32.MinValue + 1;
        _buy_object.load_prefab ();
        
        _buy_object.set_position ((int)coords.x, (int)coords.y);
        Config.safe_zone_manager.add_object(_buy_object as BuildingBase);
        _arrows=Config.gui_manager.add_move_arrows_for_object(_buy_object);
        ParentManager.set_temp_parent(_buy_object.object_transform);
        
        // The highlight spans the class footprint: a 3x2 building with a CELL_SIZE of 10 gives a
        // scale of (30, 10, 20).
        _cursor.localScale = new Vector3(_sub_tool.width,
                                           1,
                                           _sub_tool.height) * Config.CELL_SIZE;

        // Outside the tutorial the object menu gets a cancel button, and opening any dialog ends
        // the purchase through on_cancel.
        if (!TutorialManager.tutorial_active)
        {
            ObjectMenu menu = Config.gui_manager.show_menu_for_object(_buy_object);
            menu.add_cancel_buy_button();
            Config.gui_manager.on_dialog_open += on_cancel;
        }
        
        
        _moving = true;
        process_move(_buy_object.x, _buy_object.y);
    }
    
    public override bool can_drag
    {
        get
        {
            return true;
        }
    }
    
    public void on_accept()
    {
        
        if (Config.field.can_place((BuildingBase)_buy_object, AddObjectDlag.CHECH_BUILD_ZONE))
        {
            // With no free worker, a premium account may still build walls directly; anything else
            // opens the no-worker dialog with proceed_construcion as its continuation.
            if (!Config.app_user.is_worker_awailable)
            {
                if(Singleton<PremiumAccountManager>.Instance.premium_is_active)
                {
                    if (!_buy_object.is_wall)
                    {
                        WorkerManager.NoWorkerDialog(proceed_construcion);
                        return;
                    }
                }
                else
                {
                    WorkerManager.NoWorkerDialog(proceed_construcion);
                    return;
                }
            }
            proceed_construcion();
        }else
        {
            Config.gui_manager.spawn_float_text_world(
                    LanguageManager.get_key("error_cannot_build_here"), 
                    _buy_object.transform.position,
                    Color.red, 
                    20);
        }

        // Reached after building or after the error text, but not when the no-worker dialog has
        // been opened.
        Config.gui_manager.refresh_object_menu();
        
    }

    private void on_cancel(BaseDialog dlg)
    {
        Config.field.set_tool("none");
    }

    private void proceed_construcion()
    {
        // If the highlight has already been destroyed, nothing is built.
        if (!_cursor) return;
        
        int cnt = FieldCacheManager.count(FieldCacheManager.TAG_CACHE, _buy_object.base_class.tag);
        int limit = LimitationManager.get_limit(_buy_object.base_class.tag);

        // Limit example: with a limit of 5 for the tag and 5 already in the cache, the purchase is
        // refused.
        if (cnt >= limit)
        {
            Config.gui_manager.spawn_error_text(LanguageManager.get_key("bld_shop_dialog_max_count", _buy_object.base_class.name));
            return;
        }

        // A new building, not the preview, is added at the preview's cell, and the queued create
        // command passes the class name and coordinates to the server.
        BuildingBase new_obj = _sub_tool.get_new_instance() as BuildingBase;
        new_obj.id = Int32.MinValue;
        new_obj.x = _buy_object.x;
        new_obj.y = _buy_object.y;
        
        Config.field.add_bld_object(new_obj, AddObjectDlag.CHECH_BUILD_ZONE, true);
        
        Config.request_queue.add_queued_command(
            "create", 
            new Hashtable
                {
                    {"class", _sub_tool.item_name}, 
                    {"x", _buy_object.x}, 
                    {"y", _buy_object.y}
                });

        SoundManager.Instance.play("build_start", _cursor.position);

        // Walls keep the tool active for further placements; other buildings end the tool, and in
        // the tutorial they also lock the field.
        if (!_buy_object.is_wall) {
			Config.field.set_tool("none");
			
			if(TutorialManager.tutorial_active){
				field.lock_field();
			}
		}
	}
    
    public override void process_click (float x, float y)
    {
        on_accept();
    }
    
    public override void process_mouse_down (float x, float y) {
        // Pressing freezes the preview; releasing lets it follow the pointer again.
        _moving = false;
    }
    
    public override void process_mouse_up (float x, float y) {
        _moving = true;
    }
    
    public override void process_move(int x, int y) {
        if (!_cursor || !_moving) return;
        
        float h = 0f;
        
        
        // Centers the highlight on the footprint: cell (4, 6) with width 2, height 2 and CELL_SIZE
        // 10 gives (50, 0, 70).
        var pos = new Vector3 (
            x * Config.CELL_SIZE + 0.5f * Config.CELL_SIZE * _sub_tool.width,
            h,
            y * Config.CELL_SIZE + 0.5f * Config.CELL_SIZE * _sub_tool.height);

        _cursor.transform.position = pos;
        // The preview is removed and re-added around the move so the safe zone tracks its new
        // position.
        Config.safe_zone_manager.remove_object ( (Object)_buy_object as BuildingBase);
        _buy_object.set_position(x, y);

        Config.safe_zone_manager.add_object ( (Object)_buy_object as BuildingBase);
        Color c;

        if (Config.field.can_place((BuildingBase)_buy_object, AddObjectDlag.CHECH_BUILD_ZONE))
        {
            c = Color.green;
            c.a = 0.5f;
        }else {
            c = Color.red;
            c.a = 0.7f;
        }
        _material.SetColor("_Color", c);
    }

    /// <summary>
    /// Unsubscribing on_cancel stops later dialogs from reaching this tool.
    /// </summary>
    public override void process_destroy()
    {
        Config.gui_manager.on_dialog_open -= on_cancel;
        Config.safe_zone_manager.remove_object(_buy_object as BuildingBase);
        Config.safe_zone_manager.hide();

        if (_arrows) DestroyImmediate(_arrows);
        if (_cursor)  DestroyImmediate(_cursor.gameObject );
        
        if (_buy_object)
        {
            Config.shadow_manager.RemoveShadow(_buy_object as BuildingBase);
            Config.substrate_manager.RemoveShadow(_buy_object as BuildingBase);
            DestroyImmediate(_buy_object.gameObject);
        }
    }
}
