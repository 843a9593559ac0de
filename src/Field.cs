/*
 * Holds the play field as a MonoBehaviour singleton. Placed buildings are kept in an R-tree keyed
 * by cell rectangles and in a dictionary keyed by id. Each frame, mouse and touch input is turned
 * into cell coordinates and passed to the current BaseTool, while the "builds_walls" A* grid gets
 * its node penalties updated as buildings with the wall grid flag are added or removed. Field
 * content arrives as hashtables and is applied four entries per call, through from_obj,
 * continue_load (from Update while more remain) and then finish_load. Awake disables the
 * component, so init must run before the per-frame methods, which need the graph, the id
 * dictionary and a non-null tool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using RTree;
using Pathfinding;

public class Field : MonoBehaviour
{
	/// <summary>
	/// Assigned in the constructor, so the most recently constructed Field is the one every caller
	/// reaches.
	/// </summary>
	public static Field instance;
	/// <summary>
	/// Set in init to the grid graph named "builds_walls". update_graphs changes its penalties, and
	/// the unit and nearest-point lookups index its nodes.
	/// </summary>
	private GridGraph _blds_walls_grid;
	/// <summary>
	/// Recomputed in change_graph_size from the graph's centre, node count and node size.
	/// </summary>
	private Bounds _grid_bounds;

	/// <summary>
	/// Time.time of the last press. A release within 0.25 s of it counts as a click.
	/// </summary>
	private float _mouse_down_time;
	private bool _mouse_down;
	/// <summary>
	/// Blocks press, release, click and right-click handling in LateUpdate. Hover moves,
	/// tool.update and the camera still run.
	/// </summary>
	private bool _locked;
	/// <summary>
	/// Suppresses both pinch zoom and process_camera.
	/// </summary>
	private bool _cam_locked;

	/// <summary>
	/// Last cell passed to process_move. It starts at (0,0), so the first hit landing on cell (0,0)
	/// does not fire process_move.
	/// </summary>
	private int _old_map_x;
	private int _old_map_y;
	/// <summary>
	/// Highest object id applied during loading. It is reset to 0 at the start of a full load.
	/// </summary>
	private int _max_id;
	/// <summary>
	/// Objects added with id int.MinValue that are not bonuses. clear_fake_objects calls suicide on
	/// each of them.
	/// </summary>
	private List<ObjectBase> fake_objects = new List<ObjectBase>();
	
	protected int _width;
	protected int _height;
	
	/// <summary>
	/// Computed as _width / 2 * CELL_SIZE with integer division first, so a width of 45 gives 22 *
	/// CELL_SIZE. It serves as an origin offset and as an index clamp in get_nearest_empty_point.
	/// </summary>
	protected int _grid_cells_x;
	protected int _grid_cells_y;
	
	/// <summary>
	/// Build bounds come straight from the HardConfig build zone. The play area is the whole field
	/// inset by half the padding on each side.
	/// </summary>
	FieldBounds _build_bounds;
	FieldBounds _play_area_bounds;
	
	[HideInInspector]
	public BaseTool tool;
	[HideInInspector]
	public GridZoneManager grid_zones;
	public HighlightCell highlight_cell;
	/// <summary>
	/// Each entry's rectangle runs from (x, y) to (x + width, y + height) in cell units. can_place,
	/// is_object_at and get_object_at query it.
	/// </summary>
	RTree<ObjectBase> _objects_tree;
	public Dictionary<int, ObjectBase> _id_to_object;
	public Prefab terrain;
	[HideInInspector]
	public int grid_builds_walls_mask;

	/// <summary>
	/// Touch count from the previous frame. A drop from more than one touch ends camera dragging.
	/// </summary>
	int _old_touch_count;

	/// <summary>
	/// Hashtable currently being loaded, plus the index of the next content entry to apply.
	/// </summary>
	Hashtable _current_field_hash;
	int _current_load_margin;
	string _failed_objects;
	bool _loading;
	bool _partical_loading;
	
	/// <summary>
	/// Runs before init, so it must not touch the A* graph. It only builds bounds, the zone manager
	/// and an empty R-tree.
	/// </summary>
	public Field()
	{
		instance = this;
		 
		_objects_tree = new RTree<ObjectBase>();
		
		_build_bounds = new FieldBounds(
			HardConfig.field_build_zone_x,
			HardConfig.field_build_zone_y,
			HardConfig.field_build_zone_width,
			HardConfig.field_build_zone_height
			);
		
		_play_area_bounds = new FieldBounds(
			HardConfig.field_padding / 2,
			HardConfig.field_padding / 2,
			HardConfig.field_width - HardConfig.field_padding,
			HardConfig.field_height - HardConfig.field_padding
			);
		
		grid_zones = new GridZoneManager(HardConfig.field_width, HardConfig.field_height);
	}
	
	public void Awake() {
		// Keeps Update and LateUpdate from running until init has set up the graph, dictionary and
		// tool.
		enabled = false;
	}

	public void init()
	{
		enabled = true;
		terrain.load_all();
		Config.object_manager = new ObjectManager();

		ParentManager.Init();


		// If more than one grid graph has this name, the last one found wins.
		foreach(GridGraph graph in AstarPath.active.astarData.FindGraphsOfType(typeof(GridGraph))) {
			if(graph.name == "builds_walls") {
				_blds_walls_grid = graph;
				grid_builds_walls_mask = 1 << AstarPath.active.astarData.GetGraphIndex(_blds_walls_grid);
			}
		}

		if(_blds_walls_grid == null) {
			throw new Exception("A* must have wall gridgraph");
		}

		_id_to_object = new Dictionary<int, ObjectBase>();
		
		// set_size must run after the graph is found, because it rescans the graph.
		// set_tool("none") guarantees a non-null tool before LateUpdate dereferences it.
		set_size(HardConfig.field_width, HardConfig.field_height);
		set_tool("none");
	}

	public Bounds grid_bounds {
		get {
			return _grid_bounds;
		}
	}
	/// <summary>
	/// The graph is a square of build-zone width * 4 + 8 nodes per side, each CELL_SIZE /
	/// field_unit_cells wide. For a zone width of 40, that is 168 nodes per side. It is centred
	/// under the field transform.
	/// </summary>
	void change_graph_size(float width, float height)
	{
		_blds_walls_grid.width = HardConfig.field_build_zone_width * 4 + 8;
		_blds_walls_grid.depth = HardConfig.field_build_zone_width * 4 + 8;
		_blds_walls_grid.nodeSize = (float)Config.CELL_SIZE / HardConfig.field_unit_cells;

		_blds_walls_grid.center = new Vector3(transform.position.x, 0.0f, transform.position.z);
		// Recomputes the graph's world size from width, depth and node size, so that Scan builds
		// nodes over the new area.
		_blds_walls_grid.UpdateSizeFromWidthDepth();
		_blds_walls_grid.Scan();
		// Height of the bounds is five cells, enough for highlight_barraks to test object
		// positions against it.
		_grid_bounds = new Bounds(_blds_walls_grid.center, new Vector3(_blds_walls_grid.width * _blds_walls_grid.nodeSize, Config.CELL_SIZE * 5, _blds_walls_grid.depth * _blds_walls_grid.nodeSize));
	}
	
	/// <summary>
	/// Scales the field transform to the full width and height in world units and centres it at
	/// half those extents. It then resizes and rescans the wall graph.
	/// </summary>
	public void set_size(int width, int height) {		
		_width = width;
		_height = height;

		float w = _width * Config.CELL_SIZE;
		float h = _height * Config.CELL_SIZE;

		_grid_cells_x = _width / 2 * Config.CELL_SIZE;
		_grid_cells_y = _height / 2 * Config.CELL_SIZE;

		transform.localScale = new Vector3(w, w, h);
		transform.position = new Vector3(w / 2, 0, h / 2);

		change_graph_size(width * HardConfig.field_unit_cells, height * HardConfig.field_unit_cells);
	}
	
	public void set_size(int side) {
		set_size(side, side);
	}
	
	public int width {
		get {
			return _width;
		}
	}
	
	public int height {
		get {
			return _height;
		}
	}
	
	public virtual void set_tool(string tool_name) {
		set_tool(tool_name, null);
	}
	public void reset_tool()
	{
		set_tool("none", null);
	}

	/// <summary>
	/// The old tool is destroyed and temporary parents are cleared before the new tool exists. The
	/// given name is stored on the tool even when it falls through to the default case, so
	/// is_buying only sees "nbuy" when that exact name was asked for.
	/// </summary>
	public virtual void set_tool(string tool_name, Baseclass sub_tool, Hashtable tool_params = null) {
		if(tool != null) {
			tool.process_destroy();
		}

		ParentManager.clear_temp();
		
		switch(tool_name) {

			case "pointer":
				tool = new PointerTool();
				break;
			case "buy":
				tool = new BuyTool();
				break;
			case "nbuy":
				// The same "nbuy" name gives one of three tool types, depending on editor mode and
				// on whether the client is mobile.
				if(Config.mode == StageMode.MODE_PVE_EDITOR) {
					tool = new EditorBuyTool();
				}
				else if (!Config.is_mobile) //Web Version
				{
					tool = new MBuyTool();
				}
				else
				{
					tool = new NBuyTool();
				}
				break;
		case "move":
			tool = new MoveTool();
			break;
		case "nmove":
			tool = new NMoveTool();
			break;
		case "sell":
			tool = new SellTool();
			break;
		case "unit":
			tool = new UnitPlaceTool();
			break;
		case "unit_tool":
			tool = new UnitTool();
			break;
		case "attack_tool":
			tool = new AttackTool();
			break;
		case "clan_attack_tool":
			tool = new ClanAttackTool();
			break;
		case "hero_attack_tool":
			tool = new HeroAttackTool();
			break;
		case "deploy_tool":
			if(Config.mode == StageMode.MODE_PVE_EDITOR) {
				tool = new EditorDeployTool();
			} else {
				tool = new DeployTool();
			}
			break;
		case "hero_deploy_tool":
			tool = new HeroDeployTool();
			break;
		case "view_user":
			tool = new ViewUserTool();
			break;
		case "scroll":
			tool = new MScrollTool();
			break;
		case "walls_move":
			tool = new WallsMoveTool();
			break;
			// Any unrecognised name lands here too. It gives the editor move tool in PvE editor
			// mode, otherwise NMoveTool.
			case "none":
			default:
				if(Config.mode == StageMode.MODE_PVE_EDITOR) {
					tool = new EditorMoveTool();
				} else {
					tool = new NMoveTool();
				}
				break;

		}
		tool.name = tool_name;
		tool.init(sub_tool, tool_params);
	}

	public bool is_buying {
		get {
			return tool != null && tool.name == "nbuy";
		}
	}

	/// <summary>
	/// Virtual, so a subclass can supply its own ray source. By default it delegates to the field
	/// camera.
	/// </summary>
	protected virtual bool ray_to_field(out RaycastHit hit) {
		return Config.field_camera.ray_to_field(out hit);
	}

	public void lock_field()
	{
		_locked = true;
	}
	public void unlock_field()
	{
		_locked = false;
	}

	public void lock_cam()
	{
		_cam_locked = true;
	}
	public void unlock_cam()
	{
		_cam_locked = false;
	}

	/// <summary>
	/// The pinch delta comes from both touches read twice. Despite its name, new_dis is the
	/// separation before this frame's movement, and prev_dis is the current one. With touches at 0
	/// and 100 that each moved 10 outward, new_dis is 80 and prev_dis is 100, so delta = (80 - 100)
	/// * speed. Spreading the fingers therefore lowers zoom.
	/// </summary>
	void process_zoom() {
		if(_cam_locked) {
			return;
		}

		Touch first = Input.GetTouch(0);
		Vector2 prev_dis = first.position - Input.GetTouch(1).position;
		
		Touch second = Input.GetTouch(0);
		Vector2 new_dis = second.position - Input.GetTouch(0).deltaPosition - (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition);
		
		float delta = (new_dis.magnitude - prev_dis.magnitude)*Config.MOBILE_CAMERA_ZOOM_SPEED;
		
		// Returns before _old_touch_count is updated when the fingers did not move.
		if(delta == 0) {
			return;
		}

		Config.field_camera.zoom += delta;
		_old_touch_count = Input.touchCount;
	}

	/// <summary>
	/// Clears press state so that a later release is not treated as the end of this press.
	/// </summary>
	public void end_drag()
	{
		_mouse_down = false;
		_mouse_down_time = 0;
		
		Config.field_camera.dragging = false;
	}
	
	public void LateUpdate() {
		// A non-zero hotControl means an IMGUI control owns the pointer this frame, so the field
		// ignores input entirely.
		if(GUIUtility.hotControl != 0) {
			return;
		}
		
		if(EditorApplication.isPlaying) {
			// take ugui widgets into account and lock drag field action
			// when user start drag ouside of field
			if(UICamera.lastHit.collider != null && !Config.field_camera.dragging) {
				end_drag();
				tool.process_mouse_under_gui();
				return;
			}
		}
		
		// With two touches, only zoom is processed. Moves, clicks, tool.update and the camera are
		// all skipped for that frame.
		if(Input.touchCount == 2) {
			process_zoom();
			tool.process_zoom();
			return;
		}
		
		// Stay -1 when the ray misses the field, and tools receive these values unchanged.
		int map_x = -1;
		int map_y = -1;
		float map_x_f = -1.0f;
		float map_y_f = -1.0f;
		
		
		RaycastHit hit;
		if(ray_to_field(out hit))
		{
			if(_old_touch_count > 1 && Input.touchCount < _old_touch_count) {
				Config.field_camera.dragging = false;
			}

			Vector3 point = hit.point;
			
			// World position is divided by CELL_SIZE and truncated. For example, x = 250 with
			// CELL_SIZE 100 gives 2.5, then cell 2.
			map_x_f = point.x / Config.CELL_SIZE;
			map_y_f = point.z / Config.CELL_SIZE;
			
			map_x = (int)map_x_f;
			map_y = (int)map_y_f;

			tool.process_float_move(point.x, point.z);
			
			// process_move fires only when the cell changes, while process_float_move fires every
			// frame the ray hits.
			if(_old_map_x != map_x || _old_map_y != map_y) {
				tool.process_move(map_x, map_y);
				
				_old_map_x = map_x;
				_old_map_y = map_y;
			}
		}
		
		// A press is recorded once and not again until a release or end_drag clears _mouse_down.
		if(!_locked && !_mouse_down && Input.GetMouseButtonDown(0)) {
			_mouse_down = true;
			_mouse_down_time = Time.time;
			tool.process_mouse_down(map_x_f, map_y_f);
		}
		
		if(!_locked && check_mouse_click(0)) {
			_mouse_down = false;
			
			tool.process_mouse_up(map_x_f, map_y_f);
			
			// A press at 10.0 s released at 10.2 s gives both mouse up and click. Released at 10.3
			// s, it gives only mouse up.
			if(Time.time - _mouse_down_time < .25f) {
				tool.process_click(map_x_f, map_y_f);
			}
		}
		else if(!_locked && (check_mouse_click(1))) {
			tool.process_right_click(map_x, map_y);
		}
		
		// Runs every non-zoom frame, even while the field is locked.
		tool.update();
		
		_old_touch_count = Input.touchCount;
		
		if(!_cam_locked) {
			process_camera(hit.point);
		}
	}
	
	/// <summary>
	/// Casts from the screen centre against the field layer, up to 1000 units. Mathf.Floor is used,
	/// so negative coordinates round down. Returns (-1, -1) when nothing is hit.
	/// </summary>
	public Vector2 get_current_center_coords() {
		RaycastHit hit;
		int map_x = -1;
		int map_y = -1;
		
		Ray proj = Camera.main.ScreenPointToRay(new Vector2(Screen.width/2, Screen.height/2));
		
		int layer_mask = 1 << Config.FIELD_LAYER;
		if(Physics.Raycast(proj, out hit,1000f, layer_mask)) {
			Vector3 point = hit.point;
			map_x = (int)Mathf.Floor(point.x / Config.CELL_SIZE);
			map_y = (int)Mathf.Floor(point.z / Config.CELL_SIZE);
		}
		return new Vector2(map_x, map_y);
	}
	
	/// <summary>
	/// Tries the centre cell first, then walks a square spiral of offsets: (0,0), (1,0), (1,1),
	/// (0,1), (-1,1), (-1,0), (-1,-1), (0,-1), (1,-1), (2,-1) and so on. The direction turns on the
	/// diagonal conditions below, and size grows at each turn so the accepted window widens with
	/// the spiral. Returns the first placeable offset, or the centre if the loop runs out.
	/// </summary>
	public Vector2 get_free_position_near_center(BuildingBase _object) {
		Vector2 center = get_current_center_coords();
		if(can_place((int)center.x, (int)center.y, _object.width, _object.height, AddObjectDlag.CHECH_BUILD_ZONE)) {
			return center;
		}
		int cell_x = 0;
		int cell_y = 0;
		int delta_x = cell_x;
		int delta_y = -1;
		int buf = 0;
		int size = Config.SEARCH_PLACE_SIZE;
		for (int i = 0; i < Config.SEARCH_PLACE_SIZE*Config.SEARCH_PLACE_SIZE*Config.CELL_SIZE; i++) {
			if (-size*0.5 <= cell_x && cell_x <=size*0.5 && -size*0.5 <= cell_y && cell_y <= size*0.5) {
				Vector2 test_cell = center+new Vector2(cell_x, cell_y);
				if (can_place((int)test_cell.x, (int)test_cell.y, (int)_object.width, (int)_object.height, AddObjectDlag.CHECH_BUILD_ZONE)) {
					return test_cell;
				}
			}
			// These three conditions mark the spiral's corners. At each one, the step (dx, dy)
			// becomes (-dy, dx), turning it a quarter turn.
			if ((cell_x == cell_y) || (cell_x < 0 && cell_x == -cell_y)
			    || (cell_x > 0 && cell_x == 1 - cell_y)) {
				buf = delta_x;
				delta_x = -delta_y;
				delta_y = buf;
				size++;
			}
			cell_x += delta_x;
			cell_y += delta_y;
		}
		return center;
	}
	
	/// <summary>
	/// While set, this lock overrides bounds and overlap checks in every placement test. _radius -1
	/// allows only the exact cell, otherwise any cell within a square of that half-width is
	/// allowed.
	/// </summary>
	bool _build_coords_locked;
	int _build_x;
	int _build_y;
	int _radius;
	
	public void lock_build_coords(int x, int y, int radius = -1) {
		_build_coords_locked = true;
		_build_x = x;
		_build_y = y;

		_radius = radius;
	}
	
	public void unlock_build_coords() {
		_build_coords_locked = false;
		_radius = -1;
	}
	
	/// <summary>
	/// Virtual so that input sources other than the mouse can report releases.
	/// </summary>
	protected virtual bool check_mouse_click(int index) {
		return Input.GetMouseButtonUp(index);
	}
	
	protected virtual void process_camera(Vector3 hit_point) {
		Config.field_camera.process_camera();
		
		if(tool.can_drag) {
			Config.field_camera.process_drag(hit_point);
		}
	}
	
	/// <summary>
	/// Only objects with the GRID_STORE_BUILD_WALL flag affect the graph. Nodes inside the object's
	/// bounds get penalty 10000 when occupied and 0 when freed, and they stay walkable either way.
	/// get_nearest_empty_point treats penalty 0 as empty.
	/// </summary>
	void update_graphs(BuildingBase obj, bool walkable) {
		Bounds bounds = obj.bounds;
		if((obj.grid_store_flag & BuildingBase.GRID_STORE_BUILD_WALL) != 0) {
			List<Node> nodes_on_route = _blds_walls_grid.GetNodesInArea(bounds);
			for (int i = 0; i < nodes_on_route.Count; i ++) {
			  	nodes_on_route[i].penalty = (uint)(walkable? 0 : 10000);	 
			}
		}
	}
	
	/// <summary>
	/// Removes the tree entry using the same rectangle formula as add_bld_object. It also removes
	/// the object from the safe zone manager for player users and from the wall manager for walls.
	/// </summary>
	void clear_building_grid(BuildingBase obj) {
		if(Config.is_player_user()) {
			Config.safe_zone_manager.remove_object(obj);
		}
		if(obj.is_wall) {
			Config.wall_manager.remove_wall(obj as WallBase);
		}
		_objects_tree.Delete(new Rectangle(obj.x, obj.y, obj.x + obj.width, obj.y + obj.height), obj);
	}
	
	/// <summary>
	/// Returns false with no side effects when the tree has no entry for this object at its (x, y)
	/// cell. Otherwise the tree, dictionary, graph penalties and optionally the caches are updated
	/// before on_field_changed.
	/// </summary>
	public bool remove_bld_object(BuildingBase obj, bool remove_from_cache = true) { 
		if(!is_object_at(obj.x, obj.y, obj)) {
			return false;
		}
		clear_building_grid(obj);
		
		_id_to_object.Remove(obj.id);
		update_graphs(obj, true);

		if(remove_from_cache) {
			FieldCacheManager.remove_from_caches(obj);
		}
		
		on_field_changed();
		
		return true;
	}
	
	/// <summary>
	/// Node indices are measured from _grid_cells_x - 85 and _grid_cells_y - 85 in UNIT_CELL_SIZE
	/// steps. A position 2.5 unit cells past that origin in x gives column 2. GetNodeAt is called
	/// with z first.
	/// </summary>
	public Node get_unit_node_at(Vector3 position) {
		float node_pos_x = _grid_cells_x - 85;
		float node_pos_y = _grid_cells_y - 85;
		
		int x = (int) ((position.x - node_pos_x) / Config.UNIT_CELL_SIZE);
		int z = (int) ((position.z - node_pos_y) / Config.UNIT_CELL_SIZE);

		return _blds_walls_grid.GetNodeAt(z, x);
	}
	
	/// <summary>
	/// Searches square rings of radius 1 to 24 around the start node, never testing the start node
	/// itself. Each ring checks its top and bottom rows first, then its side columns without the
	/// corners. It returns the centre of the first node with penalty 0, or Vector3.zero if none is
	/// found. Indices are clamped, so near an edge the same node can be tested more than once.
	/// </summary>
	public Vector3 get_nearest_empty_point(Vector3 start_point) {
		float cell_size = Config.UNIT_CELL_SIZE;
		float node_pos_x = _grid_cells_x - 85;
		float node_pos_y = _grid_cells_y - 85;
		
		int x = (int) ((start_point.x - node_pos_x) / cell_size);
		int z = (int) ((start_point.z - node_pos_y) / cell_size);
		
		Vector3 unit_offset = Vector3.zero;
		unit_offset.x = cell_size/2;
		unit_offset.z = cell_size/2;
		
		for(int r = 1; r < 25; r ++) {
			for(int i = Mathf.Max(x - r, 0); i <= Mathf.Min(x + r, _grid_cells_x - 1); i ++) {
				int j = Mathf.Clamp(z - r, 0, _grid_cells_y - 1);
				Node node = _blds_walls_grid.GetNodeAt(j, i);
				
				if(node.penalty == 0) {
					Vector3 search_point = new Vector3(cell_size * i + node_pos_x, 0, cell_size * j + node_pos_y) + unit_offset;
					
					return search_point;
				}
				
				j = Mathf.Clamp(z + r, 0, _grid_cells_y - 1);
				node = _blds_walls_grid.GetNodeAt(j, i);
				
				if(node.penalty == 0) {
					Vector3 search_point = new Vector3(i * cell_size + node_pos_x, 0, j * cell_size + node_pos_y) + unit_offset;
					
					return search_point;
				}
			}

			for(int j = Mathf.Max(z - r + 1, 0); j <= Mathf.Min(z + r - 1, _grid_cells_y - 1); j ++) {
				int i = Mathf.Clamp(x + r, 0, _grid_cells_x - 1);
				Node node = _blds_walls_grid.GetNodeAt(j, i);
				
				if(node.penalty == 0) {
					Vector3 search_point = new Vector3(i * cell_size + node_pos_x, 0, cell_size * j + node_pos_y) + unit_offset;
					
					return search_point;
				}
				
				i = Mathf.Clamp(x - r, 0, _grid_cells_x - 1);
				node = _blds_walls_grid.GetNodeAt(j, i);
				
				if(node.penalty == 0) {
					Vector3 search_point = new Vector3(i * cell_size + node_pos_x, 0, cell_size * j + node_pos_y) + unit_offset;
					
					return search_point;
				}
			}
		}
		
		return Vector3.zero;
	}
	
	/// <summary>
	/// Registers every defender and natural object with the replay manager and records event 15 on
	/// each. Buildings among the defenders also record their upgrade effects.
	/// </summary>
	public void update_recordable_objects() {
		LightListNode<ObjectBase> cur = Config.object_manager.defenders.First;
		
		while(cur != null) {
			MonoSingleton<ReplayManager>.Instance.register_object_replay(cur.Item);
			cur.Item.records_event(new ReplayEvent(15, null));
			if(cur.Item is BuildingBase) {
				(cur.Item as BuildingBase).record_upgrade_effects();
			}
			cur = cur.Next;
		}
		//Update natural objects
		cur = Config.object_manager.naturals.First;
		while(cur != null) {
			MonoSingleton<ReplayManager>.Instance.register_object_replay(cur.Item);
			cur.Item.records_event(new ReplayEvent(15, null));
			cur = cur.Next;
		}	
	}
	
	/// <summary>
	/// Nature objects are checked against the play zone instead of the build zone unless FORCE_ADD
	/// is given. The exist flag is taken before the dictionary is updated, so the caches are
	/// skipped only when this same instance is already registered under its id.
	/// </summary>
	public bool add_bld_object(BuildingBase obj, AddObjectDlag add_flag = AddObjectDlag.CHECH_BUILD_ZONE, bool add_to_cache = true) {
		if(obj is NatureObjectBase && add_flag != AddObjectDlag.FORCE_ADD) {
			add_flag = AddObjectDlag.CHECH_PLAY_ZONE;
		}
			
		if(!can_place(obj, add_flag)) {
			return false;
		}
		bool exist =  _id_to_object.ContainsKey(obj.id) && (_id_to_object[obj.id] == obj);

		ParentManager.set_objects_parent(obj.transform);
		obj.load_prefab();
		obj.init();

		// Objects that are not added to the stage stay out of the R-tree, so placement checks and
		// cell lookups never see them.
		if(obj.should_add_to_stage) {
			_objects_tree.Add(new global::RTree.Rectangle(obj.x, obj.y, obj.x + obj.width, obj.y + obj.height), obj);
		}
		_id_to_object[obj.id] = obj;
		
		// For non-player users, hidden objects skip graph penalties, destruction counting and the
		// object manager, but they still reach the safe zone manager and the id dictionary.
		if(Config.is_player_user() || !obj.is_hidden()) {

			update_graphs(obj, false);
		
			if(!obj.is_wall && !obj.is_natural) {
				DestructionManager.add_building();
			}
		
			Config.object_manager.add(obj);
		}

		Config.safe_zone_manager.add_object(obj);
		
		if(obj.is_hq) {
			LimitationManager.hq = obj as HeadquarterBase;
		}

		if(!exist) {
		    if(add_to_cache) {
			    FieldCacheManager.add_to_caches(obj);
		    }
		}

		if(obj.is_upgrading) {
			WorkerManager.AddWorkerToStage(obj);
		}

		// Fake walls (id int.MinValue) are neither registered with the wall manager nor lock grid
		// cells.
		if(obj.is_wall && obj.id != int.MinValue) {
		    Config.wall_manager.add_wall(obj as WallBase, !Config.wall_manager.delayed_loading);
			grid_zones.lock_cell(obj.object_transform.position);
		}
		
		if(obj.id == int.MinValue && !obj.is_bonus)
		{
			fake_objects.Add(obj);
		}
		
		on_field_changed();

		return true;
	}
	/// <summary>
	/// Units are never put in the R-tree, so removal only touches the dictionary and the defender
	/// list, and it returns true regardless.
	/// </summary>
	public bool remove_unit_object(UnitBase obj) {
		_id_to_object.Remove(obj.id);
		Config.object_manager.remove_from_defenders(obj);
		on_field_changed();
		return true;
	}

	public bool remove_object(ObjectBase obj) {
		if(obj is UnitBase) {
			return remove_unit_object(obj as UnitBase);
		}

		return remove_bld_object(obj as BuildingBase);
	}

	public bool add_object(ObjectBase obj, AddObjectDlag add_flag = AddObjectDlag.CHECH_BUILD_ZONE) {		
		if(obj is UnitBase) {
			return add_unit_object(obj as UnitBase, add_flag);
		}
		
		return add_bld_object(obj as BuildingBase, add_flag);
	}
	
	public void play_deploy_effect(Vector3 pos) {
		var effect = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/deploy_effect", 0.6f);
		effect.cachedTransform.position = pos;
	}

	/// <summary>
	/// The effect and sound play at once, and replay event 14 is recorded. wait_deploy then records
	/// event 15 after 0.3 s and adds the unit with the default build-zone flag. If placement fails
	/// then, the unit is destroyed.
	/// </summary>
	public void deploy_unit(UnitBase obj, int level_override = -1)
	{
		play_deploy_effect(obj.object_transform.position);
		obj.play_deploy_sound();

		if(level_override != -1)
		{
			obj.level = level_override;
		}

		MonoSingleton<ReplayManager>.Instance.register_object_replay(obj);
		obj.records_event(new ReplayEvent(14, null));

		StartCoroutine(wait_deploy(obj));
	}

	/// <summary>
	/// Unlike deploy_unit, this skips replay registration and event 14. The sound plays only until
	/// TutorialManager.sound_played is set.
	/// </summary>
	public void tutorial_deploy_unit(UnitBase obj, int level_override = -1)
	{
		play_deploy_effect(obj.object_transform.position);
		if(!TutorialManager.sound_played) {
			obj.play_deploy_sound();
			TutorialManager.sound_played = true;
		}

		if(level_override != -1)
		{
			obj.level = level_override;
		}

		StartCoroutine(wait_deploy(obj));
	}
	
	IEnumerator wait_deploy(UnitBase obj)
	{
		yield return new WaitForSeconds(0.3f);
		obj.records_event(new ReplayEvent(15, null));
		add_unit_object(obj);
	}

	/// <summary>
	/// Only the CHECH_BUILD_ZONE flag triggers a placement check, and that check uses
	/// can_place_deploy_unit. The unit enters the id dictionary only in PvE editor mode.
	/// </summary>
	public bool add_unit_object(UnitBase obj, AddObjectDlag add_flag = AddObjectDlag.CHECH_BUILD_ZONE) {
		if(add_flag == AddObjectDlag.CHECH_BUILD_ZONE && !can_place(obj)) {
			obj.destroy();
			return false;
		}

		ParentManager.set_objects_parent(obj.transform);
		obj.load_prefab();
		obj.init();
		if(Config.mode == StageMode.MODE_PVE_EDITOR) {
			_id_to_object[obj.id] = obj;
		}
		if(EditorApplication.isPlaying) {
			Config.object_manager.add(obj);
			MonoSingleton<BuffManager>.Instance.apply_effects_to_obj(obj);
		}
		on_field_changed();
		return true;
	}
	
	/// <summary>
	/// Empty hook that every add and remove calls last. Subclasses override it to react to changes.
	/// </summary>
	protected virtual void on_field_changed() {
		
	}
	
	
	/// <summary>
	/// Returns the first non-fake object with a matching item name in dictionary enumeration order,
	/// or null.
	/// </summary>
	public ObjectBase get_object_buy_item_name(string item_name) {
		
		foreach(KeyValuePair<int, ObjectBase> pair in _id_to_object) {
			if(pair.Value.id != int.MinValue && pair.Value.base_class.item_name == item_name) {
			  	return pair.Value;
			}
		}
		
		return null;
	}

	public bool can_place(BuildingBase obj, AddObjectDlag add_flag = AddObjectDlag.CHECH_BUILD_ZONE) {
		return can_place(obj.x, obj.y, obj.width, obj.height, add_flag);
	}

	public bool can_place(UnitBase obj) {
		return can_place_deploy_unit(obj.xf, obj.yf);
	}

	/// <summary>
	/// Checks run in this order: FORCE_ADD accepts, a trap at the cell accepts in attacking modes,
	/// the build-coordinate lock decides alone, then zone bounds, then overlaps. Inputs are
	/// truncated to ints first.
	/// </summary>
	public bool can_place(float fx, float fy, float fw, float fh, AddObjectDlag add_flag = AddObjectDlag.CHECH_BUILD_ZONE) {
		if(add_flag == AddObjectDlag.FORCE_ADD) {
			return true;
		}
		
		int x = (int)fx;
		int y = (int)fy;
		int w = (int)fw;
		int h = (int)fh;
		
		if(mode_attacking()) {
			var place = get_object_at(x, y);
			if(place != null)
			{
				if (place.base_class.tag.Contains("trap")) {
					return true;
				}
			}
		}
		
		if(_build_coords_locked) {
			if(_radius == -1) {
				return x == _build_x && y == _build_y;
			}
			else {
				// Inclusive square. With _build_x = 10 and radius 2, x from 8 to 12 passes.
				if(x > _build_x + _radius || x < _build_x - _radius 
				   || y > _build_y + _radius || y < _build_y - _radius) {
					return false;
				}
				return true;
			}
		}
		
		if(add_flag == AddObjectDlag.CHECH_BUILD_ZONE) {
			if(!_build_bounds.contains(x, y, w, h)) {
				return false;
			}
		} else if (add_flag == AddObjectDlag.CHECH_PLAY_ZONE) {
			if(!_play_area_bounds.contains(x, y, w, h)) {
				return false;
			}
		}
		
		
		Rectangle rect = new Rectangle(x, y, x + w, y + h);
		

		// The rectangle is pulled in slightly so that neighbours sharing only an edge are not
		// reported as overlapping.
		rect.addSize (-.1f);
		
		List<ObjectBase> objects = _objects_tree.Intersects(rect);
		
		Vector3 object_pos = new Vector3((float)x, 0, (float)y) * Config.CELL_SIZE;

		foreach(ObjectBase obj in objects) {
			if(obj != null) {
				// Under CHECH_BUILD_ZONE, any intersecting object blocks placement. Under the
				// other flags, an object blocks only if its bounds contain the world point of the
				// placement corner, or if it is natural or a bonus.
				if(obj.bounds.Contains(object_pos) || add_flag == AddObjectDlag.CHECH_BUILD_ZONE || obj.is_natural || obj is BonusObjectBase) {
				  	return false;
				  }
			}
		}
		
		return true;
	}

	/// <summary>
	/// The play-area test uses the floored cell. The lock compares the raw floats, so with radius
	/// -1 only an exact integer position such as (10, 4) matches. Dead objects never block, and
	/// live ones block only if their bounds contain the exact world point.
	/// </summary>
	public bool can_place_deploy_unit(float x, float y) {

		int floor_x = Mathf.FloorToInt(x);
		int floor_y = Mathf.FloorToInt(y);

		if(!_play_area_bounds.contains(floor_x, floor_y, 1, 1)) {
			return false;
		}
		
		if(_build_coords_locked) {
			if(_radius == -1) {
				return x == _build_x && y == _build_y;
			}
			else {
				if(x > _build_x + _radius || x < _build_x - _radius 
				   || y > _build_y + _radius || y < _build_y - _radius) {
					return false;
				}
				return true;
			}
		}
		
		Rectangle rect = new Rectangle(floor_x, floor_y, floor_x + 1, floor_y + 1);

		rect.addSize(-.1f);
		
		List<ObjectBase> objects = _objects_tree.Intersects(rect);
		
		Vector3 test_point = new Vector3(x, 0, y) * Config.CELL_SIZE;
		
		foreach(ObjectBase obj in objects) {
			if(obj != null && !obj.is_dead) {
				if(obj.bounds.Contains(test_point)) {
					return false;
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// Applies only the play-area and lock checks, with no overlap test.
	/// </summary>
	public bool can_place_scroll(float x, float y) {
		
		int floor_x = Mathf.FloorToInt(x);
		int floor_y = Mathf.FloorToInt(y);
		
		if(!_play_area_bounds.contains(floor_x, floor_y, 1, 1)) {
			return false;
		}

		if(_build_coords_locked) {
			if(_radius == -1) {
				return x == _build_x && y == _build_y;
			}
			else {
				if(x > _build_x + _radius || x < _build_x - _radius 
				   || y > _build_y + _radius || y < _build_y - _radius) {
					return false;
				}
				return true;
			}
		}

		return true;
	}
	
	public bool can_place(float x, float y, AddObjectDlag add_flag = AddObjectDlag.CHECH_BUILD_ZONE) {
		return can_place(x, y, 1, 1, add_flag);
	}
	
	/// <summary>
	/// True only if the object's tree rectangle intersects the cell containing (x, y).
	/// </summary>
	public bool is_object_at(float x, float y, ObjectBase obj) {
		Rectangle rect = new Rectangle(Mathf.Floor(x), Mathf.Floor(y), 
		                                             Mathf.Floor(x) + 1, Mathf.Floor(y) + 1);
		rect.addSize(-.1f);
		
		List<ObjectBase> objects = _objects_tree.Intersects(rect);
		
		foreach(ObjectBase test_obj in objects) {
			if(obj == test_obj) {
			  	return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Coordinates outside 0 to the field size give null, with the upper edge itself still
	/// accepted. Only the first intersecting object is examined. On mobile with search_nearest set,
	/// a miss falls back to the nearest tree entry within distance 1.
	/// </summary>
	public BuildingBase get_object_at(float x, float y, bool search_nearest = false) {
		if(x < 0  || x > _width) {
			return null;
		}
		
		if(y < 0 || y > _height) {
			return null;
		}
		
		Rectangle rect = new Rectangle(Mathf.Floor(x), Mathf.Floor(y), 
		                                             Mathf.Floor(x) + 1, Mathf.Floor(y) + 1);
		rect.addSize(-.1f);
		List<ObjectBase> objects = _objects_tree.Intersects(rect);
		BuildingBase exact_match_building = objects.Count > 0 ? objects[0] as BuildingBase : null;

		if(!exact_match_building && Config.is_mobile) {
			if(search_nearest) {
				objects = _objects_tree.Nearest(new Point(x, y, 0f), 1f);
				exact_match_building = objects.Count > 0 ? objects[0] as BuildingBase : null;
			}
		}
		
		return exact_match_building;
	}

	/// <summary>
	/// Returns the first collider in the hit array that carries a UnitBase. RaycastAll does not
	/// sort its hits by distance.
	/// </summary>
	public UnitBase get_unit_at_mouse() {
		RaycastHit[] hits;
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

		hits = Physics.RaycastAll(ray);

		if(hits.Length == 0) {
			return null;
		}

		foreach (RaycastHit hit in hits) {
			ObjectBase obj = hit.collider.GetComponent<ObjectBase>();
			if(obj == null) {
				continue;
			}
			if(obj is UnitBase) {
				return obj as UnitBase;
			}
		}
		return  null;
	}
	
	public Vector3 field_position {
		get {
			return Vector3.zero;
		}
	}
	
	/// <summary>
	/// Draws red grid lines along the cell boundaries, visible for 1000 seconds in the scene view.
	/// </summary>
	void debug_draw_wire() {
		for(int i = 0; i < _width; i ++) {
			Vector3 start = field_position;
			start.x = i*Config.CELL_SIZE;
			start.y = 0;
			
			Vector3 end = transform.position;
			end.x = i * Config.CELL_SIZE;
			end.z = _height*Config.CELL_SIZE;
			end.y = 0;
			
			Debug.DrawLine(start, end, Color.red,1000);
		}
		
		for(int i = 0; i < _height; i ++) {
			Vector3 start = field_position;
			start.z = i*Config.CELL_SIZE;
			start.y = 0;
			
			Vector3 end = transform.position;
			end.z = i * Config.CELL_SIZE;
			end.x = _width*Config.CELL_SIZE;
			end.y = 0;
			
			Debug.DrawLine(start, end, Color.red, 1000);
		}
	}
	
	void debug_add_test_build() {
	}

	public string to_json() {
		Hashtable data = new Hashtable();
		data["field"] = to_hash(true);
		
		return data.toJson();
	}
	
	/// <summary>
	/// Width and height come from HardConfig, not from the current set_size values. Content is
	/// filled only when all is true.
	/// </summary>
	public Hashtable to_hash(bool all) {
		Hashtable data = new Hashtable();
		data["width"] = HardConfig.field_width;
		data["height"] = HardConfig.field_height;
		
		data["content"] = new ArrayList();
		
		if(all) {
			data["all"] = true;
			var content = data["content"] as ArrayList;
			foreach(KeyValuePair<int, ObjectBase> pair in _id_to_object) {
				content.Add(pair.Value.to_hash());
			}
		}
		
		return data;
	}
	
	/// <summary>
	/// Marks the payload as a full field, so from_obj clears the field before loading it. The
	/// parsed JSON must have a "field" entry.
	/// </summary>
	public void from_json(string str) {
		Hashtable obj = str.hashtableFromJson();
		(obj["field"] as Hashtable)["all"] = true;

		from_obj(obj);
	}

	/// <summary>
	/// A load already in progress is logged and replaced. A full load clears the field, picks the
	/// view or default tool and resets managers here, and its batches start from Update on later
	/// frames. A partial load applies its first batch immediately.
	/// </summary>
	public void from_obj(Hashtable obj)
	{
		if(_loading) {
			Debug.Log("SOMEThing come when loading");
		}
		
		_loading = false;
		if(obj["field"] != null) {
			_current_field_hash = obj;
			
			_current_load_margin = 0;
			
			_failed_objects = string.Empty;
			
			_loading = true;
			
			bool all = RtsHash.is_all_field(_current_field_hash);
			 
		 
			if(all) {
				Config.wall_manager.delayed_loading = true;
				_max_id = 0;
				MonoSingleton<AttackManager>.Instance.Clear();
				clear_field();
				if(Config.current_user.is_view_user ||(Config.mode == StageMode.MODE_PVE_PREVIEW || Config.mode == StageMode.MODE_PVP_PREVIEW)) {
					set_tool("view_user");
				}
				else {
					set_tool("none");
				}

				DestructionManager.reset();

				if(Config.app_user != null) {
					WorkerManager.Reset();
				}
			}
		
			if(all) {
				_partical_loading = true;
			} else {
				continue_load ();
			}
		}
	}

	public bool is_loading 
	{
		get { return _loading; }	
	}

	/// <summary>
	/// Stops further batches without running finish_load.
	/// </summary>
	public void cancel_loading() 
	{
		_loading = false;
		_partical_loading = false;
	}
	
	public void Update() {
		if(_partical_loading) {
			continue_load ();
		}
	}
	
	/// <summary>
	/// Applies up to four content entries from _current_load_margin. With 10 entries, the calls
	/// cover 0–3, 4–7 and 8–9, and the third call reaches 12 ≥ 10 and finishes. Empty content
	/// finishes on the first call.
	/// </summary>
	void continue_load() {
		if(!_loading) {
			return;
		}
		
		int max = 4;

		ArrayList arr = RtsHash.field_content(_current_field_hash);
		bool all = RtsHash.is_all_field(_current_field_hash);

		for(int i = _current_load_margin; i < arr.Count && i < _current_load_margin + max; i ++) {
			Hashtable data = arr[i] as Hashtable;
		  	ObjectBase field_object = null;
			// An existing object is looked up by "id", or by "remove_id" when that key is present.
			if(data.ContainsKey("id")) {
			    var change_id = RtsHash.get_parse_int(data, "id", 0);

			    if(data.ContainsKey("remove_id")) {
			        change_id = RtsHash.get_parse_int(data, "remove_id", 0);
			    }

			    field_object = _id_to_object.ContainsKey(change_id) ?
					_id_to_object[change_id] : null;
			}
			
			Baseclass baseclass = ObjectBase.class_baseclass_from_name(data["class"].ToString());
			
			if(baseclass == null) {
				// The failure message parses x and y with int.Parse, which throws if they are not
				// integers.
				_failed_objects += data["class"].ToString() + " at (" + int.Parse(data["x"].ToString()) + ", " + int.Parse(data["y"].ToString()) + ") is failed to load\n";
			}
			else {
				
				// An object whose item name differs from the entry's class is destroyed and
				// replaced with a new instance. Same-class objects are removed and then re-added
				// with the new data.
				if(field_object != null && field_object.base_class.item_name != baseclass.item_name) {
					field_object.suicide();
					field_object = null;
				}
				
				if(field_object == null) {
					field_object = baseclass.get_new_instance();
				} else {
					remove_object(field_object);
				}
				
				if(field_object != null) {
					if(data.ContainsKey("remove")) {
						field_object.suicide();
					}
					else {
						field_object.from_json_data(data);
					
						var exactObj = get_object_at(field_object.x, field_object.y);
						// A fake object already at the target cell is destroyed before the real
						// one is force-added.
						if(exactObj != null && exactObj.id == int.MinValue) { //Destroying fake objects
							exactObj.suicide();
						}
						if(!add_object(field_object, AddObjectDlag.FORCE_ADD)) {
							field_object.suicide();
						}
					
						else if(!all && can_start_building_on_the_edge_tutorial(field_object)) 
						{
							TutorialManager.start_single_task(new BuildingOnTheEdgeTask(field_object));
						}

						_max_id = Mathf.Max(_max_id, field_object.id);
					}
				}
				else {
					_failed_objects += data["class"].ToString() + " at (" + int.Parse(data["x"].ToString()) + ", " + int.Parse(data["y"].ToString()) + ") is failed to load\n";
				}
			}
		}
		
		_current_load_margin += max;
		
		if(_current_load_margin >= arr.Count) {
			finish_load();
		} else {
			_partical_loading = true;
		}
	}

	/// <summary>
	/// Zone analysis and destruction recalculation run only after full loads. The wall manager's
	/// delayed loading is switched off in every case before the scene is told loading finished.
	/// </summary>
	void finish_load() {
		bool all = RtsHash.is_all_field(_current_field_hash);
		 
	 
		if(all) {
			
			if(EditorApplication.isPlaying) {
				DestructionManager.recalc();

				grid_zones.analize_zones();
			}

			if(EditorApplication.isPlaying && !Config.is_player_user() && !Config.current_user.is_view_user) {
				Config.safe_zone_manager.show();
			}
		}

		Config.wall_manager.delayed_loading = false;

		_loading = false;
		_partical_loading = false;
		_current_field_hash = null;
		
		Config.scene.finish_load_field();
	}

	public int max_id 
	{
		get
		{
			return _max_id;
		}
	}
	
	public void clear_fake_objects()
	{
		foreach (ObjectBase obj in fake_objects)
		{
			obj.suicide();
		}
	}
	
	/// <summary>
	/// Resets every wall-graph node to walkable with zero penalty, and replaces the tree and
	/// dictionary with new empty ones.
	/// </summary>
	public void clear_field() {
		
		set_tool("none");
		
		if(EditorApplication.isPlaying) {
			Config.object_manager.clear();
			Config.safe_zone_manager.clear();
			FieldCacheManager.clear();
			ChargeManager.reset();
		}
		
		foreach (Node node in _blds_walls_grid.nodes) {
			node.walkable = true;
			node.penalty = 0;
		}
		
		Config.wall_manager.clear();
		Config.shadow_manager.Clear();
		Config.substrate_manager.Clear();

		_objects_tree = new RTree<ObjectBase>();
		grid_zones.clear();

		_id_to_object = new Dictionary<int, ObjectBase>();
		ParentManager.clear_objects();
	}

	/// <summary>
	/// Barracks come first, then factories, each sorted by level and then id ascending, skipping
	/// upgrading buildings. It returns the next building of the same class with a larger id, or the
	/// first one of a higher class. Otherwise it wraps to the first candidate, unless that is the
	/// current id, in which case it returns null.
	/// </summary>
	public ObjectBase get_next_production_building(Baseclass _base_class, int id) {
		ObjectBase result = null;

		List<ObjectBase> our_production_buildings = new List<ObjectBase>();

		List<ObjectBase> barracks_cache = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, "barraks");
		List<ObjectBase> factory_cache = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, "factory");

		if (barracks_cache != null) {
			our_production_buildings.AddRange(sort_next_production_building(barracks_cache));
		}
		if (factory_cache != null) {
			our_production_buildings.AddRange(sort_next_production_building(factory_cache));
		}

		foreach (ObjectBase bld in our_production_buildings) {
				if ((bld as BuildingBase).is_upgrading) {
					continue;
				}
				if (bld.base_class.class_id == _base_class.class_id && bld.id > id) {
						return bld;
				} else if (bld.base_class.class_id > _base_class.class_id) {
						return bld;
				} else {
						if (result == null) {
								result = bld;
						}
				}
		}
		
		if (result != null && result.id != id) {
				return result;
		}
		
		return null;
	}

	/// <summary>
	/// Factories come first, then barracks, each sorted by level descending and id ascending. It
	/// returns a same-class building with a larger id or the first one of a lower class, otherwise
	/// the first candidate unless it is the current id.
	/// </summary>
	public ObjectBase get_prev_production_building(Baseclass _base_class, int id) {
		ObjectBase result = null;

		List<ObjectBase> our_production_buildings = new List<ObjectBase>();

		List<ObjectBase> barracks_cache = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, "barraks");
		List<ObjectBase> factory_cache = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, "factory");

		if (factory_cache != null) {
			our_production_buildings.AddRange(sort_prev_production_building(factory_cache));
		}
		if (barracks_cache != null) {
			our_production_buildings.AddRange(sort_prev_production_building(barracks_cache));
		}

		foreach (ObjectBase bld in our_production_buildings) {
			if ((bld as BuildingBase).is_upgrading) {
				continue;
			}
			if (bld.base_class.class_id == _base_class.class_id && bld.id > id) {
				return bld;
			} else if (bld.base_class.class_id < _base_class.class_id) {
				return bld;
			} else {
				if (result == null) {
					result = bld;
				}
			}
		}
		
		if (result != null && result.id != id) {
			return result;
		}

		return null;
	}
	
	/// <summary>
	/// Enables friend pick on up to count extractors. The counter is decremented before it is
	/// compared with zero, so a count of 0 or less enables every extractor.
	/// </summary>
	public void add_friends_extractors_bonuses(int count) {
		List<ObjectBase> extractors = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, "extractor");
		
		if(extractors == null || extractors.Count == 0) {
			return;
		}
		
		for(int i = 0; i < extractors.Count; i ++) {
			if(extractors[i] is ExtractorBase) {
			  	(extractors[i] as ExtractorBase).enable_friend_pick();
				count --;
				if(count == 0) {
				  	return;
				}
			}
		}
	}

	/// <summary>
	/// Finds this race's "hg" base class at the user's HQ level and compares each listed limit with
	/// the cached object count. The first excess queues "fix_field_objects" and returns early.
	/// Otherwise the capacity of "hg" and "storage" objects is summed, and "fix_capacity" is queued
	/// if the sum differs from max_money.
	/// </summary>
	public void analize_blds_count()
	{
		int hg_level = Config.app_user.hq_level;

		Baseclass hg_baseclass = null;
		
		foreach(KeyValuePair<int, Baseclass> pair in DataListBase<ObjectsList, Baseclass>.id_to_baseclass)
		{
			var _baseclass = pair.Value;
		
			if(_baseclass.race == Config.app_user.race
			   && _baseclass.tag == "hg"
				&& _baseclass.level == hg_level) {
				
				hg_baseclass = _baseclass;
				break;
			}
					
		}
		
		if(hg_baseclass != null && hg_baseclass.get_param<Hashtable>("_limitations") != null) {
			Hashtable limits = hg_baseclass.get_param<Hashtable>("_limitations");
			
			foreach (DictionaryEntry e in limits)
			{
				string object_name = e.Key.ToString();
				int count_limit = int.Parse(e.Value.ToString());
				
				List<ObjectBase> field_objecs = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, object_name);
				
				if(field_objecs != null && field_objecs.Count > count_limit) {
					Config.request_queue.add_queued_command("fix_field_objects");
					return;
				}
			}
		}
		
		int total = 0;
		
		foreach(var pair in _id_to_object) {
			if(pair.Value.base_class.tag == "hg" || pair.Value.base_class.tag == "storage") {
			  	total += pair.Value.base_class.capacity;
			}
		}
		
		if(Config.app_user.max_money != total) {
		  	Config.request_queue.add_queued_command("fix_capacity");	
		}
	}
	
	/// <summary>
	/// Grows the footprint by one cell on each side. An object at x = 0 in a zone starting at 0
	/// tests x = -1, falls outside and counts as on the edge.
	/// </summary>
	public bool is_on_the_edge_of_building_zone(ObjectBase obj) {
		return !_build_bounds.contains(obj.x - 1, obj.y - 1, obj.width + 2, obj.height + 2);
	}

	public bool is_it_trash(string objTag) {
		return (objTag == "ny_spruce" || objTag == "prop" || objTag == "decor");
	}

	public bool can_start_building_on_the_edge_tutorial(ObjectBase field_object) {
		return (Config.app_user.tutorial_flag & SharedConfig.tutorial_building_on_the_edge_flag) == 0
			&& field_object.is_building
				&& is_on_the_edge_of_building_zone(field_object)
					&& !field_object.is_wall
						&& !is_it_trash(field_object.base_class.tag);
	}

	public bool mode_attacking() {
		return Config.mode == StageMode.MODE_PVE_BATTLE || 
				Config.mode == StageMode.MODE_PVP_BATTLE || 
				Config.mode == StageMode.MODE_PVP_PREVIEW || 
				Config.mode == StageMode.MODE_PVE_PREVIEW;
	}

	/// <summary>
	/// Orders by level ascending, then id ascending.
	/// </summary>
	List<ObjectBase> sort_next_production_building(List<ObjectBase> current) {
		current.Sort(delegate(ObjectBase a, ObjectBase b)
			{
				if (a.base_class.level > b.base_class.level) {
					return 1;
				} else if (a.base_class.level < b.base_class.level) {
					return -1;
				} else if (a.base_class.level == b.base_class.level) {
					if (a.id >= b.id) {
						return 1;
					} else {
						return -1;
					}
				}

				return 0;
			});
		return current;
	}

	List<ObjectBase> sort_prev_production_building(List<ObjectBase> current) {
		current.Sort(delegate(ObjectBase a, ObjectBase b)
			{
				if (a.base_class.level > b.base_class.level) {
					return -1;
				} else if (a.base_class.level < b.base_class.level) {
					return 1;
				} else if (a.base_class.level == b.base_class.level) {
					if (a.id >= b.id) {
						return 1;
					} else {
						return -1;
					}
				}
				
				return 0;
			});
		return current;
	}

	/// <summary>
	/// Moves the camera over 1.5 s to the first cached barracks, with y set to 0.4, and shows an
	/// arrow. This happens only when that barracks lies inside the wall-graph bounds.
	/// </summary>
	public void highlight_barraks()
	{
		List<ObjectBase> barrack_cache = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, "barraks");
		if(barrack_cache != null && barrack_cache.Count > 0)
		{
			var pos = barrack_cache[0].object_transform.position;
			if(grid_bounds.Contains(pos)) {
				pos.y = 0.4f;
				Config.field_camera.animate_move_as_sequence(pos, 1.5f);

				TutorialArraowManager.show_arrow_for(barrack_cache[0].gameObject, 0, 50, -90, 2.0f);
			}
		}
	}
	
	/// <summary>
	/// Half-open range widened by drag_radius_mob. With obj.x = 5, width 2 and radius 1, x in [4,
	/// 8) passes.
	/// </summary>
	public bool drag_in_radius(float x, float y, ObjectBase obj)
	{
		return (x >= obj.x - SharedConfig.drag_radius_mob && x < obj.x + SharedConfig.drag_radius_mob + obj.width
			&& y >= obj.y - SharedConfig.drag_radius_mob && y < obj.y + SharedConfig.drag_radius_mob + obj.height);		
	}

	/// <summary>
	/// Re-keys only the dictionary entry, overwriting any object already under new_id. The object's
	/// own id and its tree entry are left unchanged.
	/// </summary>
	public void update_object_id(int old_id, int new_id) {
		if (_id_to_object.ContainsKey(old_id)) {
			Debug.Log("UPDATE ID from " + old_id + " to " + new_id);
			var obj = _id_to_object[old_id];

			_id_to_object.Remove(old_id);
			_id_to_object[new_id] = obj;
		}
	}
}
