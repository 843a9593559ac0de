/*
 * Lets the player select an object and drag a movable building to a new cell. process_click
 * selects an object and shows the highlight cursor, move arrows and, for a wall, a preview mesh.
 * process_mouse_down lifts the building off the field on the first drag and records the grab
 * offset, process_move makes it follow the pointer, and process_mouse_up puts it back if the cell
 * is free or marks it blocked. end_move snaps a blocked or mid-drag building back to its start
 * cell. It then queues a "move" request if the cell differs from the one at selection time.
 */
using System.Collections;
using UnityEngine;

public class NMoveTool : ObjectSelectTool
{
	public delegate void OnSelect(ObjectBase obj);
	
	
	#region Cursor
	private Transform _cursor;
	private Material _material;	
	private GameObject _arrows;
	private bool _clicked;
	#endregion
	
	private bool _moving;
	
	/// <summary>
	/// While set, mouse down and up do nothing and a click only counts on this object.
	/// </summary>
	private ObjectBase _selection_locked_object;
	
	/// <summary>
	/// Wall preview mesh, shown while a wall is lifted or blocked.
	/// </summary>
	private GameObject _wall;
	
	public OnSelect on_select;
	/// <summary>
	/// Cell at selection time; end_move sends a move request only when the object has left it.
	/// </summary>
	private int _origin_x;
	private int _origin_y;
	/// <summary>
	/// Cell where the building was lifted off the field; end_move puts it back here.
	/// </summary>
	private int _start_x;
	private int _start_y;
	/// <summary>
	/// Grab offset so the object does not jump under the pointer: an object at (10,4) pressed at
	/// (11.6,5.2) gets offset (-1,-1), and pointer cell (14,8) then puts it at (13,7).
	/// </summary>
	private int _delta_x;
	private int _delta_y;
	/// <summary>
	/// True while the building is off the field across several drags, so a second drag after a
	/// blocked drop neither removes it again nor resets _start.
	/// </summary>
	private bool _first_move;
	/// <summary>
	/// Set after a blocked drop. It keeps the cursor red, skips execute_tool and makes end_move
	/// restore the start cell.
	/// </summary>
	private bool _is_on_building;
	
	
	public NMoveTool()
	{
		_cursor = ResourcesManager.GetInstatinatedPrefab("Prefubs/Misc/highlight").transform;
		_material = _cursor.GetComponent<MeshRenderer>().sharedMaterial;
		
		Color material_color = Color.green;
		material_color.a = 0.5f;
		_material.SetColor("_Color", material_color);
		
		// Hidden until a movable building is selected.
		_cursor.gameObject.SetActive(false);
		
		_first_move = false;
		_is_on_building = false;
	}
	
	
	
	public void lock_selection(ObjectBase obj)
	{
		_selection_locked_object = obj;
	}
	
	public void unlock_selection()
	{
		_selection_locked_object = null;
	}
	
	public override bool can_drag
	{
		get { return !_moving; }
	}
	
	public override void process_mouse_down(float x, float y)
	{
		
		// Selected units cannot be dragged.
		if (_selection_locked_object || is_unit_selected)
			return;
		
		if (!_moving && _last_obj && _last_obj.base_class.move && Config.field.drag_in_radius(x, y, _last_obj))
		{
			if (!_first_move)
			{
				Config.field.remove_bld_object(_last_obj as BuildingBase, false);
				
				if (_wall)
				{
					_wall.SetActive(true);
				}
				_start_x = _last_obj.x;
				_start_y = _last_obj.y;
			
				_first_move = true;
			}
			
			_delta_x = _last_obj.x - Mathf.FloorToInt(x);
			_delta_y = _last_obj.y - Mathf.FloorToInt(y);
			
			_moving = true;

			(_last_obj as BuildingBase).destroy_menu();
		}
	}
	
	/// <summary>
	/// Set to CHECH_BUILD_ZONE on each selection and used for every placement check.
	/// </summary>
	private AddObjectDlag _flag;

    public override void process_mouse_up(float x, float y)
	{
		if (_selection_locked_object)
			return;
		if (_moving && _last_obj)
		{
			_last_obj.set_position((int)x + _delta_x, (int)y + _delta_y);



			// FORCE_ADD is used because can_place has just passed.
			if (Config.field.can_place(_last_obj as BuildingBase, _flag))
			{
				Config.field.add_bld_object(_last_obj as BuildingBase, AddObjectDlag.FORCE_ADD, false);
				
				
				_first_move = false;
				_is_on_building = false;
				
				play_move_sound();
				
				if(_last_obj.is_wall && _wall)
					_wall.SetActive(false);
			}
			else
			{
				// A blocked drop leaves the building off the field and shows the wall preview.
				if (_last_obj.is_wall && _wall)
				{
					_wall.SetActive(true);
				}
				_is_on_building = true;
			}
			
			_moving = false;
			
			// execute_tool runs again only after a successful drop.
			if(!_is_on_building)
				(_last_obj as BuildingBase).execute_tool();
			
			update_cursor();
				
				
		}
	}
	
	
	public override void process_click (float x, float y)
	{

		// обрабатываем клик на объект только в том случае если мы не в режиме расстановки
		
		if (Config.mode == StageMode.MODE_DEPLOY )
		{
			return;	
		}
		
		// With a locked selection, clicks on other cells are ignored.
		if (_selection_locked_object != null 
			&& Config.field.get_object_at(x, y, true) != _selection_locked_object)
			return;
		

		if (Config.is_player_user() || Config.mode == StageMode.MODE_FRIEND_TRAINING)
		{
			// A unit under the mouse takes priority over a building at the clicked cell.
			ObjectBase _clicked_unit = Config.field.get_unit_at_mouse();
			if (_clicked_unit == null)
			{
				_clicked_unit = Config.field.get_object_at(x, y, true);
			}
				
			if (_clicked_unit != null)
			{
				if (_last_obj)
				{
					// Clicking another object commits the current move first; clicking the same
					// object returns before the cursor or arrows change.
					if (_clicked_unit != _last_obj)
					{
						end_move();
						_first_move = false;
						_is_on_building = false;
					}
					else
						return;

				}
				
				unselect_object();
				
				if (is_success_select(_clicked_unit))
				{
					_clicked_unit.on_select(this);
					_last_obj = _clicked_unit;
					_origin_x = _last_obj.x;
					_origin_y = _last_obj.y;
					_flag = AddObjectDlag.CHECH_BUILD_ZONE;
				
					if (on_select != null)
						on_select(_last_obj);
				}
			}
			else
			{ 
				if (_last_obj)
				{
					end_move();
					_first_move = false;
					_is_on_building = false;
				}
				else
				{
					unselect_object();
				}
			}


		}
		
		// Arrows and wall preview are rebuilt on every click, so a stale set never stays behind.
		if (_arrows)
			Destroy(_arrows.gameObject);
		
		if (_wall)
			Destroy(_wall.gameObject);
		
		if (_last_obj && _last_obj.is_building)
		{
			Config.safe_zone_manager.show();
		
			
			
			if (_last_obj.base_class.move)
			{
				_cursor.gameObject.SetActive(true);
				_arrows = Config.gui_manager.add_move_arrows_for_object(_last_obj);

				if (_last_obj.is_wall)
				{
					
					_wall = ResourcesManager.GetInstatinatedPrefab("Prefubs/Buildings/Human/wall_moving");
						
					_wall.GetComponent<MeshFilter>().sharedMesh = Config.wall_manager.get_constructor_by_bc(_last_obj.base_class).wall_preview(_last_obj.base_class.level)[0];
						
						
						
					_wall.transform.position = _last_obj.object_transform.position;
					
					_wall.gameObject.SetActive(false);
				}

				update_cursor();
				
			
				
				// Returns early so the safe zone stays shown and the cursor stays visible.
				return;
			}

		}
		
		if (Config.is_player_user())
			Config.safe_zone_manager.hide();
		
		
		_cursor.gameObject.SetActive(false);
	}

	/// <summary>
	/// Override point for selection rules; by default the object's execute_tool decides.
	/// </summary>
	protected virtual bool is_success_select(ObjectBase obj)
	{
		return obj.execute_tool();
	}
	
	protected virtual void end_move()
	{
		if (_last_obj == null)
			return;
			
		if (_last_obj != null)
		{
			
			// Mid-drag or blocked buildings go back to _start. Example: selected at (5,5) and
			// dropped at (7,5), it stays and a move with new_x 7 is queued; if it snaps back to
			// (5,5), nothing is sent.
			if (_is_on_building || _moving)
			{
				Config.field.remove_bld_object(_last_obj as BuildingBase, false);
				_last_obj.set_position(_start_x, _start_y);
				
				Config.field.add_bld_object(_last_obj as BuildingBase, AddObjectDlag.CHECH_BUILD_ZONE, false);
				
				play_error_sound();
			}


		}
		
		// _last_obj.id <= 0 - assume this is user's own village
		if (_origin_x != _last_obj.x || _origin_y != _last_obj.y)
		{
			Config.request_queue.add_queued_command( "move", new Hashtable
            {
                { "object_id",   _last_obj.id <= 0 ? ObjectBase.calc_id_from_coordinates(_origin_x, _origin_y) : _last_obj.id},
                { "new_x",       _last_obj.x },
                { "new_y",       _last_obj.y },
            }, null, null);
		}


		unselect_object();
	}
	
	
	protected override Color color
	{
		get { return Color.green; }
	}

	/// <summary>
	/// Roads are excluded from selection.
	/// </summary>
	protected override bool is_valid_object(BuildingBase obj)
	{
		return !obj.base_class.is_road;
	}

	/// <summary>
	/// Returns -1 when nothing is selected.
	/// </summary>
	public int object_id
	{
		get { return _last_obj != null ? _last_obj.id : -1; }
	}
	public ObjectBase obj
	{
		get { return _last_obj; }
	}

	public int start_x
	{
		get { return _start_x; }
	}

	public int start_y
	{
		get { return _start_y; }
	}
	
	public override void process_move(int x, int y)
	{
		#region	If player don't create new object don't calculate moving
		// Only an active drag of a selected object moves anything.
		if (!(_moving && _last_obj))
			return;
		#endregion
		
			_last_obj.set_position(x + _delta_x, y + _delta_y);
		
		
			if (_last_obj.is_wall && _wall != null)
			{
				_wall.transform.position = _last_obj.object_transform.position;
			}
		
		update_cursor();
	}


	private void play_move_sound()
	{
		
		MonoSingleton<SoundManager>.Instance.play("gui/build_put");
	}

	private void play_error_sound()
	{
		MonoSingleton<SoundManager>.Instance.play("gui/impossible");
	}

	private void update_cursor()
	{
		if (_last_obj)
		{
			float y = 0f;
			Vector3 pos = new Vector3(_last_obj.x * Config.CELL_SIZE + 0.5f * Config.CELL_SIZE * _last_obj.width, y, _last_obj.y * Config.CELL_SIZE + 0.5f * Config.CELL_SIZE * _last_obj.height);
			_cursor.transform.position = pos;
			_cursor.localScale = new Vector3(_last_obj.width * Config.CELL_SIZE, 1.0f, _last_obj.height * Config.CELL_SIZE);

			update_color(_last_obj.x, _last_obj.y);
		}
	}

	/// <summary>
	/// Red or green is checked live while dragging, red after a blocked drop, and green otherwise.
	/// </summary>
	private void update_color(int x, int y)
	{
		Color color;
		if (_moving)
		{
			if (Config.field.can_place(_last_obj as BuildingBase, _flag))
			{
				color = Color.green;
				color.a = 0.5f;
			}
			else
			{
				color = Color.red;
				color.a = 0.7f;
			}
		}
		else if (_is_on_building)
		{
			color = Color.red;
			color.a = 0.7f;
		}
		else
		{
			color = Color.green;
			color.a = 0.5f;
		}
		_material.SetColor("_Color", color);
	}

	public override void process_destroy()
	{
		// end_move runs first, while _last_obj is still set; the base call then clears the
		// selection.
		end_move();
		
		if (_wall)
			Destroy(_wall);

		base.process_destroy();
		
		if (_cursor)
			Destroy(_cursor.gameObject);

		Config.safe_zone_manager.hide ();
		
		if (_arrows)
			Destroy(_arrows);
	}
	
	
	public bool is_unit_selected
	{
		// True for a selected object that is not a building.
		get { return _last_obj != null && _last_obj.is_building == false; }
	}
	
}
