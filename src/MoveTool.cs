/*
 * Moves an existing non-road building. The first click lifts the hovered building off the field,
 * later moves carry it under a green or red highlight, and a click on a placeable cell drops it
 * there. Destroying the tool while carrying returns the building to its original cell.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class MoveTool : ObjectSelectTool
{
    private Transform _cursor;
    private Material _material;
    private BuildingBase _selected_obj;
    private int _orig_x;
    private int _orig_y;
    
    /// <summary>
    /// The highlight starts hidden and is shown only while a building is hovered or carried.
    /// </summary>
    public MoveTool () {
        _cursor = ((GameObject) UnityEngine.Object.Instantiate (
            Resources.Load ("Prefubs/Misc/highlight"))).transform;
        _material =
            ((MeshRenderer)_cursor.GetComponent<MeshRenderer> ()).sharedMaterial;
        Color c = Color.green;
        c.a = 0.5f;
        _material.SetColor ("_Color", c);
        _cursor.gameObject.SetActive(false);
    }
    
    public override void process_click (float x, float y) {
        if (_last_obj != null) {
            // The original coordinates are saved only for buildings; the lifted object is removed
            // from the field either way, and the hover clone is destroyed.
            _selected_obj = _last_obj as BuildingBase;
            if (_selected_obj != null) {
                _orig_x = _selected_obj.x;
                _orig_y = _selected_obj.y;
            }
            Config.field.remove_object (_last_obj);
            _last_obj = null;
            Object.Destroy(_clone_obj);
        } else {

            if (_selected_obj != null) {
                _selected_obj.set_position( (int)x, (int)y);
                // On a cell that can't take it, the building stays carried and process_move
                // refreshes its position and the highlight color.
                if (Config.field.can_place (_selected_obj, AddObjectDlag.CHECH_BUILD_ZONE)) {
                    Config.field.add_object (_selected_obj, AddObjectDlag.CHECH_BUILD_ZONE);
                    _selected_obj = null;
                }
                process_move ( (int)x, (int)y);
            }
        }
    }

    protected override Color color {
        get {
            return Color.green;
        }
    }
    protected override bool is_valid_object (BuildingBase obj) {
        return !obj.base_class.is_road;
    }

    public override void process_move (int x, int y) {
        if (_selected_obj == null) {
            base.process_move(x, y);
        }
        
        float h = 0f;
        if (_selected_obj != null) _selected_obj.set_position (x, y);
        
        BuildingBase obj     = _selected_obj != null ? _selected_obj : _last_obj as BuildingBase;
        if (obj != null) {
            var pos = new Vector3 (
                obj.x * Config.CELL_SIZE + 0.5f * Config.CELL_SIZE * obj.width,
                h,
                obj.y * Config.CELL_SIZE + 0.5f * Config.CELL_SIZE * obj.height);

            _cursor.gameObject.SetActive(true);
            _cursor.transform.position = pos;
            // Scale is 0.1 per cell, so a 3x2 building gives (0.3, 1, 0.2).
            _cursor.localScale = new Vector3 ( (float)obj.width*0.1f, 1, (float)obj.height*0.1f);
            
            if (_selected_obj != null)
                _selected_obj.transform.position = pos;
        } else {
            _cursor.gameObject.SetActive(false);
        }

        update_color();
    }
    private void update_color () {
        Color c;
        // Always green while nothing is carried, so plain hovering never shows red.
        if (_selected_obj == null || Config.field.can_place (_selected_obj, AddObjectDlag.CHECH_BUILD_ZONE)) {
            c = Color.green;
            c.a = 0.5f;
        } else {
            c = Color.red;
            c.a = 0.7f;
        }
        _material.SetColor ("_Color", c);
    }

    public override void process_destroy () {
        if (_selected_obj != null) {
            // A building still carried goes back to where it was lifted from.
            process_move (_orig_x, _orig_y);
            // Re-added through add_object with the build-zone flag, the same call used for a
            // normal drop.
            Config.field.add_object (_selected_obj, AddObjectDlag.CHECH_BUILD_ZONE);
            _selected_obj = null;
        }
        base.process_destroy();
        UnityEngine.Object.Destroy(_cursor.gameObject);
    }
}
