/*
 * Places a new building on the field. init builds a preview object from the sub tool, puts it on a
 * free spot near the field centre and adds move arrows and a buy menu. Mouse down starts a drag,
 * and process_move moves the preview and a highlight quad that turns green or red depending on
 * whether the spot is placeable. on_accept checks placement and worker availability, then
 * proceed_construcion checks the per-tag limit, adds a real building and queues a "create"
 * request. For walls the tool stays open and moves the preview to a neighbouring cell, so the
 * player can place segment after segment.
 */
using UnityEngine;
using System.Collections;

public class NBuyTool : BaseTool
{
	/// <summary>
	/// Created in init and destroyed in process_destroy.
	/// </summary>
	private GameObject _arrows;
	/// <summary>
	/// Highlight quad covering the preview's footprint; its material colour shows whether the spot
	/// is placeable.
	/// </summary>
	protected Transform _cursor;
	protected ObjectBase _buy_object;
	protected Baseclass _sub_tool;
	/// <summary>
	/// sharedMaterial, so a colour set here shows on every renderer that uses this material.
	/// </summary>
	protected Material _material;
	/// <summary>
	/// process_move does nothing unless this is true, and can_drag reports false while it is set;
	/// internal repositioning sets it around each call.
	/// </summary>
	private bool _moving;
	/// <summary>
	/// Once force_move sets this, every later process_move call returns without moving; nothing in
	/// this class clears it.
	/// </summary>
	private bool _force_move;
	
	/// <summary>
	/// Cell of the wall segment placed just before; set_next_wall_pos uses it to find the direction
	/// the wall is running.
	/// </summary>
	private int _prev_wall_x;
	private int _prev_wall_y;
	
	private int _next_wall_x;
	private int _next_wall_y;
	/// <summary>
	/// Copy of _prev_wall taken in proceed_construcion before set_next_wall_pos overwrites it;
	/// move_on_next_wall_pos and on_construction_request_skipped read it back.
	/// </summary>
	private int _tmp_wall_y;
	private int _tmp_wall_x;
	private ObjectBase _bld_to_upgrade;
	
	/// <summary>
	/// Cleared on each proceed_construcion and set by the first wall callback, so later callbacks
	/// for the same attempt do nothing.
	/// </summary>
	private bool failed_constuction = false;
	private Vector2 old_wall_pos;
	private AddObjectDlag _flag;
	
	public NBuyTool()
	{
		_cursor = ((GameObject)Object.Instantiate(Resources.Load("Prefubs/Misc/highlight"))).transform;
		ParentManager.set_temp_parent(_cursor);
		_material = _cursor.GetComponent<MeshRenderer>().sharedMaterial;
	}
	
	
	public override void init (Baseclass sub_tool, Hashtable prms = null)
	{
		Config.safe_zone_manager.show();
		
		_sub_tool = sub_tool;
		
		_buy_object = (ObjectBase)sub_tool.get_new_instance();
		_buy_object.player = 1;
		// The preview's id is int.MinValue + 1, one above the int.MinValue given to the real
		// building in proceed_construcion, so the two never share an id.
		_buy_object.id = int.MinValue + 1;
		_buy_object.load_prefab();
		
		
		_flag = AddObjectDlag.CHECH_BUILD_ZONE;
		// The returned Vector2 is truncated to whole cells.
		Vector2 pos = Config.field.get_free_position_near_center(_buy_object as BuildingBase);
		_buy_object.set_position((int)pos.x, (int)pos.y);
		// Registered here; process_move removes it and adds it again at each move, so the safe
		// zone manager holds only the current footprint.
		Config.safe_zone_manager.add_object(_buy_object as BuildingBase);
		
		_arrows = Config.gui_manager.add_move_arrows_for_object(_buy_object);
		
		ParentManager.set_temp_parent(_buy_object.object_transform);
		// For a 2x3 building the quad becomes 2*CELL_SIZE by 3*CELL_SIZE.
		_cursor.localScale = new Vector3(_sub_tool.width, 1.0f, _sub_tool.height) * (float)Config.CELL_SIZE;
		
		Config.gui_manager.add_buy_menu_for_object(_buy_object);
	
		// process_move ignores calls unless _moving is set, so the flag is raised just long enough
		// to snap the cursor to the start cell and colour it.
		_moving = true;
		
		process_move(_buy_object.x, _buy_object.y);
		
		_moving = false;
		
	}
	
	
	public override bool can_drag
	{
		get { return !_moving; }
	}
	
	public void on_accept()
	{
		if(Config.field.can_place(_buy_object as BuildingBase, _flag))
		{
			// Without a free worker, the dialog gets proceed_construcion as its callback and this
			// method returns; only walls under an active premium skip the dialog.
			if(Config.app_user.is_worker_awailable == false)
			{
				if (Singleton<PremiumAccountManager>.Instance.premium_is_active)
				{
					if (!_buy_object.is_wall) // don't show No Worker dialog for walls with active premium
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
		}
		else
		{
			// Blocked spot: red floating text at the preview and an error sound; nothing is
			// queued.
			Config.gui_manager.spawn_float_text_world(LanguageManager.get_key("error_cannot_build_here"), _buy_object.transform.position, Color.red);
			
			MonoSingleton<SoundManager>.Instance.play("gui/impossible");
		}
	}
	
	private void proceed_construcion()
	{
		failed_constuction = false;
		// Проверка лимита
		
		int count = FieldCacheManager.count(FieldCacheManager.TAG_CACHE, _buy_object.base_class.tag);
		int limit = LimitationManager.get_limit(_buy_object.base_class.tag);
		
		// For example, with a limit of 3 and 3 cached objects of the same tag, this shows the
		// error and the tool stays open.
		if (count >= limit)
		{
			Config.gui_manager.spawn_error_text(LanguageManager.get_key("bld_shop_dialog_max_count", _buy_object.base_class.name));
			return;
		}
		
		
		
		// A separate instance from the preview, placed on the preview's current cell.
		BuildingBase bld = _sub_tool.get_new_instance() as BuildingBase;
		bld.id = int.MinValue;
		bld.x = _buy_object.x;
		bld.y = _buy_object.y;
		
		// The real building goes on the field before the request is queued, so it occupies the
		// cell at once.
		Config.field.add_bld_object(bld, AddObjectDlag.CHECH_BUILD_ZONE, true);
		
		MaterialsManager.prebuild_object(bld);
		
		// Запускаем создания объекта — очередь запросов
		Config.request_queue.add_queued_command( "create", new Hashtable
		{
		    { "class",          _sub_tool.item_name },
		    { "x",              _buy_object.x }, 
		    { "y",              _buy_object.y },
		    { "cost",           _sub_tool.cost_money },
		}, null, _buy_object.is_wall ? (CommandDelegate) on_construction_request_skipped : null);
		
		
		
		// The queued create request carries on_construction_request_skipped as a callback only for
		// walls. Any other building ends the tool here.
		if (!_buy_object.is_wall)
		{
			if (TutorialManager.tutorial_active)
			{
				Config.field.lock_field();
			}
			
			Config.field.set_tool("none");
		}
		else
		{
			
			// Snapshot first, because set_next_wall_pos overwrites _prev_wall with the cell just
			// built.
			_moving = true;
			
			_tmp_wall_x = _prev_wall_x;
			_tmp_wall_y = _prev_wall_y;
			
			set_next_wall_pos();
			process_move(_next_wall_x, _next_wall_y);
		
			_moving = false;
		}
	}
	
	/// <summary>
	/// Runs the same steps as the wall branch of proceed_construcion, but starts from the saved
	/// snapshot instead of taking a new one.
	/// </summary>
	public void move_on_next_wall_pos()
	{
		_moving = true;
		
		_prev_wall_x = _tmp_wall_x;
		_prev_wall_y = _tmp_wall_y;
		
		set_next_wall_pos();
		process_move(_next_wall_x, _next_wall_y);
		_moving = false;
	}
	
	/// <summary>
	/// Continues a straight line. If the last segment lies to one side and the cell on the opposite
	/// side holds a wall, that cell becomes the target. Otherwise the target is the preview's own
	/// cell, or its left neighbour when no segment is adjacent. If the target cannot be placed, it
	/// tries up, down, left and right, in that order. Example: preview (10,5), previous (11,5), no
	/// wall at (9,5): target stays (10,5), now taken, so (10,4) is tried next.
	/// </summary>
	private void set_next_wall_pos()
	{
		_next_wall_x = _buy_object.x;
		_next_wall_y = _buy_object.y;
		
		
		
		if (_prev_wall_x - _buy_object.x == 1)
		{
			
			if (check_wall_on_field(_buy_object.x - 1, _buy_object.y))
				_next_wall_x = _buy_object.x - 1;
			
		}
		else if (_prev_wall_x - _buy_object.x == -1)
		{
			
			if (check_wall_on_field(_buy_object.x + 1, _buy_object.y))
				_next_wall_x = _buy_object.x + 1;
		}
		else if (_prev_wall_y - _buy_object.y == 1)
		{
			
			if (check_wall_on_field(_buy_object.x, _buy_object.y - 1))
				_next_wall_y = _buy_object.y - 1;
			
		}
		
		else if (_prev_wall_y - _buy_object.y == -1)
		{
			
			if (check_wall_on_field(_buy_object.x, _buy_object.y + 1))
				_next_wall_y = _buy_object.y + 1;
		}
		
		else
		{
			_next_wall_x = _buy_object.x - 1;
		}
		
		
		if (
			!(Config.field.can_place(_next_wall_x, _next_wall_y, AddObjectDlag.CHECH_BUILD_ZONE))
		    )
		{
			
			if (
				Config.field.can_place(_buy_object.x, _buy_object.y - 1, AddObjectDlag.CHECH_BUILD_ZONE))
			{
				
				_next_wall_x = _buy_object.x;
				_next_wall_y = _buy_object.y - 1;
			}
			else if (
				Config.field.can_place(_buy_object.x, _buy_object.y + 1, AddObjectDlag.CHECH_BUILD_ZONE))
			{
				
				_next_wall_x = _buy_object.x;
				_next_wall_y = _buy_object.y + 1;
			}
			else if (
				Config.field.can_place(_buy_object.x - 1, _buy_object.y, AddObjectDlag.CHECH_BUILD_ZONE))
			{
				_next_wall_x = _buy_object.x - 1;
				_next_wall_y = _buy_object.y;
			}
			else if (
				Config.field.can_place(_buy_object.x + 1, _buy_object.y, AddObjectDlag.CHECH_BUILD_ZONE))
			{
				
				_next_wall_x = _buy_object.x + 1;
				_next_wall_y = _buy_object.y;
			}
		}
		// After the move, the cell just built becomes the previous segment for the next round.
		_prev_wall_x = _buy_object.x;
		_prev_wall_y = _buy_object.y;
		
		
	}
	
	private bool check_wall_on_field(int x, int y)
	{
		// True only when an object exists at the cell and it is a wall.
		BuildingBase temp =	Config.field.get_object_at(x, y, true);
		
		if(temp != null && temp.is_wall)
			return true;
		
		return false;
	}

    public override void process_mouse_down(float x, float y)
	{
				 
		// On mobile a radius around the object starts the drag. On desktop the pointer must be
		// inside the footprint, e.g. an object at (4,7) with width 2 accepts x from 4.0 up to but
		// not including 6.0.
		if (Config.is_mobile)
		{
			if (Config.field.drag_in_radius(x, y, _buy_object))
			{
				_moving = true;
		}
		} else if (
          (x >= _buy_object.x) 
        && (x < _buy_object.x + _buy_object.width)
        && (y >= _buy_object.y) 
        && (y < _buy_object.y + _buy_object.height)
        )
        {
            _moving = true;
        }
    }

    public override void process_mouse_up(float x, float y)
    {
       _moving = false;
    }

	public override void process_move(int x, int y)
	{
		// Unity's null check; the cursor is gone once process_destroy has run.
		if (!_cursor)
			return;
		if (_moving && !_force_move)
		{
			float y0 = 0f;
			// Centre of the footprint: x = 3 and width 2 give 3*CELL_SIZE + CELL_SIZE, i.e.
			// 4*CELL_SIZE.
			Vector3 pos = new Vector3(x * Config.CELL_SIZE + 0.5f * Config.CELL_SIZE * _sub_tool.width, y0, y * Config.CELL_SIZE + 0.5f * Config.CELL_SIZE * _sub_tool.height);
			_cursor.transform.position = pos;

			Config.safe_zone_manager.remove_object(_buy_object as BuildingBase);
			_buy_object.set_position(x, y);
			Config.safe_zone_manager.add_object(_buy_object as BuildingBase);

			Color color;
			if (Config.field.can_place(_buy_object as BuildingBase, _flag))
			{
				color = Color.green;
				color.a = 0.5f;
			}
			else
			{
				color = Color.red;
				color.a = 0.7f;
			}
			_material.SetColor("_Color", color);
		}
	}

	/// <summary>
	/// Moves once, then sets _force_move, which blocks all later process_move calls, including the
	/// wall moves.
	/// </summary>
	public override void force_move(int x, int y)
	{
		_moving = true;
		process_move(x, y);
		_moving = false;
		_force_move = true;
	}

    public override void process_destroy()
	{
		// The safe zone entry is removed before the manager is hidden; the other objects are
		// destroyed only if they still exist.
		Config.safe_zone_manager.remove_object(_buy_object as BuildingBase);
		Config.safe_zone_manager.hide();
		if((bool)_arrows)
			Object.DestroyImmediate(_arrows);
		if ((bool)_cursor)
			Object.DestroyImmediate(_cursor.gameObject);
		if ((bool)_buy_object)
        {
			Config.shadow_manager.RemoveShadow(_buy_object as BuildingBase);
			Config.substrate_manager.RemoveShadow(_buy_object as BuildingBase);
            Object.DestroyImmediate(_buy_object.gameObject);
        }

    }

	private void on_construction_request_skipped(RequestData data)
	{
		
		if (_buy_object.is_wall)
		{
			if (failed_constuction)
				return;
			// The callback receives the coordinates sent in the create request and moves the
			// preview back onto that cell.
			int x1 = (int)data.data["x"];
			int y1 = (int)data.data["y"];
			
			_moving = true;
			
			_prev_wall_x = _tmp_wall_x;
			_prev_wall_y = _tmp_wall_y;
		
			
			_next_wall_x = x1;
			_next_wall_y = y1;
			
			_prev_wall_x = (int)old_wall_pos.x;
			_prev_wall_y = (int)old_wall_pos.y;
			
			// Set directly so that the next set_next_wall_pos starts from this cell.
			_buy_object.x = x1;
			_buy_object.y = y1;
			
			process_move(_next_wall_x, _next_wall_y);
		
			_moving = false;
			
			failed_constuction = true;
		}
	}
	
	
	
}
