/*
 * A placement tool that shows a highlight cursor and a preview of the chosen building under the
 * pointer, tinting the cursor green where field.can_place allows a build and red elsewhere. The
 * constructor creates the cursor, and init must run before any move or click to choose the
 * building and size the cursor. A click, or a move while the left button is held, adds a new
 * BuildingBase owned by the current player. process_destroy removes both temporary objects.
 */
using UnityEngine;
using System.Collections;

public class BuyTool : BaseTool 
{	
	protected Transform _cursor;
	protected Transform _buy_object;
	protected Baseclass _sub_tool;
	protected Material _material;

	public BuyTool()
	{
		_cursor = (Object.Instantiate(Resources.Load("Prefubs/Misc/highlight")) as GameObject).transform;
		ParentManager.set_temp_parent(_cursor);
		// This is the shared material, so the tint set in process_move reaches every renderer that
		// uses it.
		_material = _cursor.GetComponent<MeshRenderer>().sharedMaterial;
	}
	
	public override void init(Baseclass sub_tool, Hashtable prms = null)
	{
		_sub_tool = sub_tool;

		_buy_object = (Object.Instantiate(Resources.Load(sub_tool.prefab_path)) as GameObject).transform;
		ParentManager.set_temp_parent(_buy_object);

		// A zero Y scale flattens the cursor onto the ground; width 2 and height 3 with a
		// CELL_SIZE of 1 give a scale of (2, 0, 3).
		_cursor.localScale = new Vector3(_sub_tool.width, 0, _sub_tool.height) * Config.CELL_SIZE;
	}
	
	public override void process_click(float x, float y)
	{
		if(field.can_place(x, y, _sub_tool.width, _sub_tool.height,
           AddObjectDlag.CHECH_BUILD_ZONE))
		{	 
			BuildingBase t = _sub_tool.get_new_instance() as BuildingBase;
			t.set_position((int)x, (int)y);
			t.player = Config.current_player;
			field.add_object(t, AddObjectDlag.CHECH_BUILD_ZONE);
		}
	}
	
	public override void process_move(int x, int y)
	{
		float y1=0;
		// Centres the cursor over the footprint rather than its corner: x 4, width 2 and a
		// CELL_SIZE of 1 give 4 + 1 = 5.
		Vector3 position = new Vector3(x * Config.CELL_SIZE + 0.5f * Config.CELL_SIZE * _sub_tool.width, y1, 
			y * Config.CELL_SIZE + 0.5f * Config.CELL_SIZE * _sub_tool.height);
		_cursor.transform.position = position;
		_buy_object.transform.position = position;

		Color color;
		if(field.can_place(x, y, _sub_tool.width, _sub_tool.height,
           AddObjectDlag.CHECH_BUILD_ZONE))
		{	 
			color = Color.green;

			if(Input.GetMouseButton(0))
			{
				BuildingBase t = _sub_tool.get_new_instance() as BuildingBase;
				t.set_position(x, y);
				t.player = Config.current_player;
				field.add_object(t, AddObjectDlag.CHECH_BUILD_ZONE);
			}
		}else
		{
			color = Color.red;
		}
		
		// Half transparency keeps the cells under the cursor visible.
		color.a = 0.5f;
		_material.SetColor("_Color", color);
	}
	
	public override void process_destroy()
	{
		if(_cursor)
		{
			Object.DestroyImmediate(_cursor.gameObject);
		}		
		if(_buy_object)
		{
			Object.DestroyImmediate(_buy_object.gameObject);
		}	
	}
}
