/*
 * Places units on the field. init instantiates the unit prefab as a preview and sizes the cursor
 * by _physics_size. process_float_move snaps cursor and preview to a UNIT_CELL_SIZE grid, tints
 * the cursor by placement, and while the right mouse button is held adds a unit at most every 0.1
 * seconds. A click adds one unit with a 0.3 second gap.
 */
using UnityEngine;
using UnityEditor;
using System.Collections;

public class UnitPlaceTool : BuyTool
{
	private float _last_x;
	private float _last_y;
	private float _place_timer;

	public override void init (Baseclass sub_tool, Hashtable prms = null)
	{
		_sub_tool = sub_tool;
		
		_buy_object = ((GameObject)Object.Instantiate(Resources.Load(sub_tool.prefab_path))).transform; 
		ParentManager.set_temp_parent(_buy_object);
		
		float size = sub_tool.get_param<float>("_physics_size");
		_cursor.localScale = new Vector3(size, 0f, size);
	}

	public override void process_float_move(float x, float y)
	{
		if (_cursor == null)
			return;

		float size = Config.UNIT_CELL_SIZE;
		// Snaps down to the grid: with a size of 0.5, x = 3.7 gives floor(7.4) = 7, so 3.5.
		_last_x = Mathf.Floor(x / size) * size;
		_last_y = Mathf.Floor(y / size) * size;
		_cursor.transform.position = new Vector3(_last_x, 0, _last_y);
		_buy_object.transform.position = _cursor.transform.position;

		Color color;
		if (Config.field.can_place((int)(x / Config.CELL_SIZE), (int)(y / Config.CELL_SIZE), _sub_tool.width, _sub_tool.height, AddObjectDlag.CHECH_PLAY_ZONE))
		{
			color = Color.green;
			if (Input.GetMouseButton(1) && _place_timer < Time.time)
			{
				UnitBase unit = _sub_tool.get_new_instance() as UnitBase;
				unit.set_position(_last_x / Config.CELL_SIZE, _last_y / Config.CELL_SIZE);
				unit.player = Config.current_player;
				Config.field.add_object(unit, AddObjectDlag.CHECH_BUILD_ZONE);
				_place_timer = Time.time + 0.1f;
			}
		}
		else
		{
			color = Color.red;
		}

		color.a = 0.5f;
		_material.SetColor("_Color", color);
	}

	public override void process_move(int x, int y)
	{
	}

	public override void process_click(float x, float y)
	{
		// Outside play mode the timer is reset, so every click can place a unit.
		if (!EditorApplication.isPlaying)
			_place_timer = -1f;

		if (Config.field.can_place(x, y, AddObjectDlag.CHECH_PLAY_ZONE) && _place_timer < Time.time)
		{
			UnitBase unit = _sub_tool.get_new_instance() as UnitBase;
			unit.set_position(_last_x / Config.CELL_SIZE, _last_y / Config.CELL_SIZE);
			unit.player = Config.current_player;
			Config.field.add_object(unit, AddObjectDlag.CHECH_BUILD_ZONE);
			_place_timer = Time.time + 0.3f;
		}
	}
	
	public override void process_right_click(int x, int y)
	{
	}
}
