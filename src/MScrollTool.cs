/*
 * Handles aiming and casting a scroll skill. process_move creates an aura for area scrolls or a
 * crosshair for single-target ones, float moves reposition and tint them, and a mouse release
 * casts unless the pointer was dragged. With auto-use, a release also turns the tool off.
 */
using UnityEngine;
using System.Collections;

public class MScrollTool : ScrollTool {
    private GameObject aura;
    float max_click_error = 0.1f;
    private bool _dragging;
    private Vector3 click_error_start;
	private bool _auto_use;
	private ScrollSelectorItem _gui_item;
    
    public MScrollTool () {
    }

    public override void init (Baseclass sub_tool, Hashtable prms = null) {
        base.init (sub_tool, prms);
        _auto_use = RtsHash.get_bool (prms, "auto_use", false);
        _gui_item = prms["selector_item"] as ScrollSelectorItem;
        
    }

    public override void process_float_move (float x, float y) {
        show_cursor = true;
        if (aura) aura.transform.position = new Vector3 (x, 0, y);
        if (_cursor) _cursor.transform.position = new Vector3 (x, 0, y);
        
        if (_cursor_material) {
            // The tint check uses cell coordinates, the world position divided by CELL_SIZE: red
            // when the skill cannot be used there, cyan otherwise.
            bool cur_point = skill.can_use_at_point (x/Config.CELL_SIZE, y/Config.CELL_SIZE);
            if (!cur_point) {
                _cursor_material.SetColor("_TintColor", new Color(1, 0, 0, 0.5f));
            } else {
                _cursor_material.SetColor("_TintColor", new Color(0, 1, 1, 0.5f));
            }
        }
        
        // Once the pointer leaves the click radius, the gesture counts as a drag.
        if (!check_click_error(x, y)) {
            _dragging = true;
        }
    }

    public override void process_mouse_up (float x, float y) {
        _x = x;
        _y = y;
        
        // A drag without auto-use only ends the gesture; with auto-use the release still tries to
        // cast.
        if(_dragging && !_auto_use) {
            _dragging = false;
            return;
        }

		if(_auto_use) {
            Config.field.set_tool("none");
		}
        if (!skill.can_use_at_point(x, y)){
            skill.show_cant_use_here_text();
            return;
        }
        // Casting needs is_player_user to be false and a scroll that can still be used. Summon
        // skills take no target object; the others use the object at the truncated cell.
        if (!Config.is_player_user() && _user_item.can_use_scroll()) {
            ObjectBase obj = (skill is SummonSkill) ? null : field.get_object_at ( (int)_x, (int)_y, true);
            if (is_valid_target(obj)) {
                start_attack();
                use_scroll();
                use_scroll_skill(obj);
                
                if(!_auto_use) {
                    // Without auto-use the tool stays active for repeated casts until the scroll
                    // can no longer be used or is_scroll_countless holds.
                    if (!_user_item.can_use_scroll() || is_scroll_countless) {
                        Config.field.set_tool("none");
                    }
                }
                
                Config.gui_manager.attack_units_panel.refresh();
                AttackManager.Instance.AddAttackScroll(scroll.class_id);
                _dragging = false;
            } else {
                skill.show_cant_use_here_text();
            }
        }
    }

    public override void process_destroy () {
        if (_gui_item) _gui_item.selected = false;
        if (aura) Object.Destroy (aura.gameObject);
        
        if (_cursor) Object.Destroy (_cursor.gameObject);
    }

    public override void process_move (int x, int y) {
        if (is_click_use || skill == null) return;
        
        
        // Markers are built on desktop, or on mobile only with auto-use, and each only once.
        if (!Config.is_mobile || _auto_use) {
            if (aura == null && scroll_target != Target.Single) {
                aura = ResourcesManager.GetInstatinatedPrefab(
                    skill.base_class.get_param<string>("_aura_effect_path"));

                if (aura != null)
                {
                    aura.transform.localPosition = new Vector3 (_x, 0, _y);

                    if (skill.range > 0)
                    {
                        // The aura scale is the diameter, so range 3 gives 6 on every axis; the
                        // crosshair uses the range directly on x and z.
                        aura.transform.localScale = Vector3.one*skill.range*2;
                    }
                }
                
            } else if (_cursor == null && scroll_target == Target.Single) {
                
                _cursor = ResourcesManager.GetInstatinatedPrefab(
                    "Prefubs/Misc/" + scroll.get_param<string>("_crosshair")).transform;
                
                _cursor_material = _cursor.renderer.sharedMaterial;
                
                if (skill.range > 0)
                {
                    _cursor.localScale = new Vector3(skill.range, 0, skill.range);
                }
            }
        }
    }

    public override void process_mouse_under_gui () {
        // check if mouse was dragged under the GUI
        _dragging = false;
        // Moving over the GUI hides the markers and cancels a pending drag; auto-use also ends the
        // tool.
        show_cursor = false;
        if (_auto_use) {
            Config.field.set_tool("none");
        }
    }

    bool show_cursor {
        set {
            if (aura)
                aura.SetActive(value);
            
            if (_cursor)
                _cursor.gameObject.SetActive(value);
        }
    }
    
    public override void process_click (float x, float y) {
        _dragging = false;
    }
    
    public override void process_mouse_down (float x, float y) {
        // begin check fore drag or click
        click_error_start = Camera.main.WorldToScreenPoint(new Vector3(x*Config.CELL_SIZE, 0, y*Config.CELL_SIZE));
        _dragging = false;
    }
    
    bool is_click_use {
        get {
            return !_dragging && ((aura != null) || (_cursor != null));
        }
    }

    bool check_click_error (float x, float y) {
        Vector3 temp = Camera.main.WorldToScreenPoint(new Vector3(x, 0, y)) - click_error_start;
        // The click radius is 0.1 inch: at 160 dpi that is 16 pixels, compared squared as 256.
        // With an unknown dpi, 100 is assumed, giving 10 pixels.
        float dpi = Screen.dpi > 0 ? Screen.dpi : 100;
        float dist = dpi*max_click_error;
        return temp.sqrMagnitude <= dist*dist;
    }
}
