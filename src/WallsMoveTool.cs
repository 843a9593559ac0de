/*
 * Drags a group of walls as one shape and commits the move when the tool is destroyed. init must
 * receive "object" and "walls" entries, since every other method reads the lists it builds. During
 * a drag the walls only get temporary positions, and each wall has a highlight coloured by whether
 * it can be placed there. process_destroy does one of three things: it reverts the whole group if
 * any wall is blocked, does nothing if no wall moved, or re-adds every wall at its new cell and
 * queues a server "move" command for each.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WallsMoveTool : BaseTool
{
	private WallBase _target_wall;
	private List<WallBase> _walls;
	private List<GameObject> _cursors;
	/// <summary>
	/// Starting cells, index-aligned with _walls; used to revert the group and to detect whether
	/// anything moved.
	/// </summary>
	private List<IntVector2> _inital_positions;
	/// <summary>
	/// Offset of each wall from the mouse cell at mouse-down, which keeps the group's shape: a wall
	/// at (5,3) with the mouse at (4,3) gets (1,0), so a move to (10,2) puts it at (11,2).
	/// </summary>
	private List<IntVector2> _diff_positions;
	private bool _moving;
	
	public WallsMoveTool()
	{
	}
	
	public override void init(Baseclass sub_tool, Hashtable prms=null)
	{
		base.init(sub_tool, prms);
		
		_inital_positions = new List<IntVector2>();
		_diff_positions = new List<IntVector2>();
		
		_target_wall = prms["object"] as WallBase;
		_walls = prms["walls"] as List<WallBase>;
		
		for(int i = 0; i < _walls.Count; i++){
			_inital_positions.Add(new IntVector2(_walls[i].x, _walls[i].y));
		}
		
		create_cursors();
	}
	
	private void create_cursors(){
		_cursors = new List<GameObject>();
		for(int i = 0; i < _walls.Count; i++){
			_cursors.Add(Object.Instantiate(Resources.Load("Prefubs/Misc/highlight")) as GameObject);
			// Scales the highlight to the wall's footprint in world units.
			_cursors[i].transform.localScale = new Vector3(_walls[i].width * Config.CELL_SIZE, 1f, _walls[i].height * Config.CELL_SIZE);
		}
		update_cursors();
	}
	
	private void update_cursors(){
		for(int i = 0; i < _cursors.Count; i++){
			_cursors[i].transform.position = _walls[i].object_transform.position;
			Material material = _cursors[i].renderer.material;
			Color color;
			if(can_place_wall(_walls[i])){
				color = Color.green;
				color.a = 0.5f;
			}else{
				color = Color.red;
				color.a = 0.7f;
			}
			material.color = color;
		}
	}
	
	private bool can_place_wall(WallBase wall){
		// A cell held by a wall of this same group does not count as blocking.
		return Config.field.can_place(wall, AddObjectDlag.CHECH_BUILD_ZONE) || _walls.Contains(Config.field.get_object_at(wall.x, wall.y, false) as WallBase);
	}
	
	public List<WallBase> walls{
		get{
			return _walls;
		}
	}
	
	public override void process_mouse_down(float x, float y){
		// A drag only starts within 1.2 cells of some wall; otherwise can_drag stays true.
		_moving = is_near_walls(x, y);
		if(_moving){
			_target_wall.get_menu().hide();
			_diff_positions.Clear();
			IntVector2 mouse_position = new IntVector2((int)x, (int)y);
			for(int i = 0; i < _walls.Count; i++){
				_diff_positions.Add(new IntVector2(_walls[i].x, _walls[i].y) - mouse_position);
			}
		}
	}
	
	private bool is_near_walls(float x, float y){
		Vector3 point = new Vector3(x * Config.CELL_SIZE, 0f, y * Config.CELL_SIZE);
		// The distance is squared so it can be compared with sqrMagnitude.
		float max_distance = Mathf.Pow(Config.CELL_SIZE * 1.2f, 2f);
		for(int i = 0; i < _walls.Count; i++){
			float distance = (_walls[i].object_transform.position - point).sqrMagnitude;
			if(distance <= max_distance)
				return true;
		}
		return false;
	}
	
	public override bool can_drag{
		get{
			return !_moving;
		}
	}
	
	public override void process_mouse_up(float x, float y){
		_moving = false;
		_target_wall.get_menu().show();
	}
	
	public override void process_click(float x, float y){
		if(!is_near_walls(x, y))
			field.reset_tool();
	}
	
	public override void process_move(int x, int y){
		if(_moving){
			for(int i = 0; i < _walls.Count; i++){
				_walls[i].set_temp_position(new IntVector2(x, y) + _diff_positions[i]);
			}
			update_cursors();
		}
	}
	
	protected void unselect_object(){
		_target_wall.on_deselect(this);
	}
		
	public override void process_destroy(){
		base.process_destroy();
		unselect_object();
		
		for(int i = 0; i < _cursors.Count; i++){
			if(_cursors[i] != null)
				Object.Destroy(_cursors[i]);
		}
		
		bool blocked = false;
		bool unchanged = true;
		for(int i = 0; i < _walls.Count; i++){
			// The scan stops at the first blocked wall; unchanged may then be incomplete, but that
			// path returns early.
			blocked = !can_place_wall(_walls[i]);
			if(blocked)
				break;
			if(_walls[i].x != _inital_positions[i].x || _walls[i].y != _inital_positions[i].y)
				unchanged = false;
		}
		
		if(blocked){
			for(int i = 0; i < _walls.Count; i++){
				_walls[i].set_temp_position(_inital_positions[i]);
			}
			return;
		}
		
		if(unchanged)
			return;
		
		List<IntVector2> new_positions = new List<IntVector2>();
		// Before removal, walls go back to their starting cells, so end_move_walls computes ids
		// from the old coordinates.
		for(int i = 0; i < _walls.Count; i++){
			new_positions.Add(new IntVector2(_walls[i].x, _walls[i].y));
			_walls[i].set_temp_position(_inital_positions[i]);
			field.remove_object(_walls[i]);
		}
		
		// Only the first wall decides the order: if it moved from (2,2) to (5,2), walls are
		// re-added last to first.
		if(new_positions[0].x > _walls[0].x && new_positions[0].y >= _walls[0].y){
			for(int i = _walls.Count - 1; i >= 0; i--){
				end_move_walls(_walls[i], new_positions[i]);
			}
		}else{
			for(int i = 0; i < _walls.Count; i++){
				end_move_walls(_walls[i], new_positions[i]);
			}
		}
	}
	
	public void end_move_walls(WallBase _wall, IntVector2 _new_position){
		// A wall without a positive id is identified by the cell it occupies before set_position.
		int object_id = _wall.id <= 0 ? ObjectBase.calc_id_from_coordinates(_wall.x, _wall.y) : _wall.id;
		_wall.set_position(_new_position);
		field.add_object(_wall, AddObjectDlag.CHECH_BUILD_ZONE);
		
		Hashtable prms = new Hashtable();
		prms.Add("object_id", object_id);
		prms.Add("new_x", _new_position.x);
		prms.Add("new_y", _new_position.y);
		Config.request_queue.add_queued_command("move", prms, null, null);
	}
	
	public void rotate_walls(){
		_moving = false;
		// Pivots on the middle wall and swaps each offset, so center+(2,0) becomes center+(0,2).
		// Only temporary positions change; the move is committed on destroy.
		WallBase center = _walls[_walls.Count / 2];
		for(int i = 0; i < _walls.Count; i++){
			int dx = _walls[i].x - center.x;
			int dy = _walls[i].y - center.y;
			_walls[i].set_temp_position(new IntVector2(center.x + dy, center.y + dx));
		}
		update_cursors();
	}
}
