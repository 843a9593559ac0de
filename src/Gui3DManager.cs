/*
 * Places 3D objects in front of a GUI camera so they line up with GUI positions. Each added
 * transform is reparented here, moved to the 3DGUI layer and recorded with its anchor side,
 * position and margin. refresh turns each record into a screen point, casts a ray onto the z = 0
 * plane and moves the object to the hit point. Start must run before any object is added, since it
 * creates the table and finds the layer and camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gui3DManager : MonoBehaviour {
    public Camera gui_camera;

    private Hashtable objects;
    private int layer;
    private Vector2 last_screen_size;

    private OffCenterCamera off_center_cam;

    private Plane plane = new Plane(Vector3.forward, Vector3.zero);

    public Vector2 CameraCenter {
        get {
            return off_center_cam.Center;
        }
    }

    public int get_layer {
        get {
            return layer;
        }
    }

    public void Start() {
        Config.gui_3d_manager = this;
        objects = new Hashtable();
        layer = LayerMask.NameToLayer("3DGUI");
        off_center_cam = ((Component)gui_camera).GetComponent<OffCenterCamera>();
        last_screen_size = new Vector2((float)Screen.width, (float)Screen.height);
        this.refresh();
    }

    public void set_cam_center_at(float w, float h) {
        off_center_cam.set_center(w, h);
    }

    public void add_object_at(Transform obj, Vector3 coords, UIAnchor.Side side) {
        add_object_at(obj, coords, Vector3.zero, side);
    }

    /// <summary>
    /// Returns the mouse offset from screen centre in the scaled units used for stored positions.
    /// For example, on a 1024-wide screen, mouse x 612 at scale 2 gives 200.
    /// </summary>
    public Vector3 get_3dgui_mouse_coords() {
        float dialog_scale = 1f;
        BaseDialog current_dialog = Config.gui_manager.get_current_dialog();
        if ((UnityEngine.Object)current_dialog != (UnityEngine.Object)null)
            dialog_scale *= current_dialog.dialog_scale;
        Vector3 mousePosition = Input.mousePosition;
        mousePosition.x -= Screen.width / 2f;
        mousePosition.y -= Screen.height / 2f;
        return mousePosition * Config.gui_manager.current_scale * dialog_scale;
    }

    public void add_object_at(Transform obj, Vector3 coords, Vector3 margin, UIAnchor.Side side) {
        obj.parent = base.transform;
        this.SetLayerRecursively(((Component)obj).gameObject, layer);
        Gui3DObjectProperties value = new Gui3DObjectProperties
        {
            side = side,
            pos = coords,
            margin = margin,
            scale = obj.localScale
        };
        // Adding the same transform again replaces its record.
        objects[obj] = value;
        this.refresh();
    }

    public void add_object_at(Transform obj, Transform gui_object, Vector3 margin, UIAnchor.Side side) {
        // Converts the element's world position to pixels through the UI camera, recentres it for
        // Center, then multiplies by current_scale so that refresh's division restores pixels.
        Vector3 vector = ((Component)Config.gui_manager.ui_camera).camera.WorldToScreenPoint(gui_object.position);
        if (side == UIAnchor.Side.Center)
        {
            vector.x -= Screen.width / 2f;
            vector.y -= Screen.height / 2f;
        }
        vector *= Config.gui_manager.current_scale;
        this.add_object_at(obj, vector, margin, side);
    }

    public void remove_object(Transform obj) {
        if (objects.ContainsKey(obj))
            objects.Remove(obj);
        this.refresh();
    }

    public void Update() {
        // Positions change only when the screen size changes.
        if (last_screen_size.x == (float)Screen.width && last_screen_size.y == (float)Screen.height)
            return;
        if (!((Behaviour)gui_camera).enabled)
            gui_camera.Render();
        // The GUI scale and the off-centre projection are updated first, so refresh's rays use the
        // new screen size.
        Config.gui_manager.Update();
        off_center_cam.LateUpdate();
        this.refresh();
        last_screen_size = new Vector2((float)Screen.width, (float)Screen.height);
    }

    public void refresh() {
        List<object> removed = new List<object>();
        foreach (DictionaryEntry obj in objects)
        {
            object key = obj.Key;
            Transform target = key as Transform;
            // Destroyed transforms compare equal to null. They are removed after the loop, because
            // a Hashtable cannot change while it is being enumerated.
            if ((UnityEngine.Object)target == (UnityEngine.Object)null)
            {
                removed.Add(key);
            }
            else
            {
                object value = obj.Value;
                Gui3DObjectProperties props = value as Gui3DObjectProperties;
                float dialog_scale = 1f;
                BaseDialog current_dialog = Config.gui_manager.get_current_dialog();
                if ((UnityEngine.Object)current_dialog != (UnityEngine.Object)null)
                {
                    dialog_scale *= current_dialog.dialog_scale;
                }
                // For example, at scale 2, a stored (100,50) with Center side on a 1024 by 768
                // screen gives pixel (562,409) before the margin is added. The margin is also
                // scaled by dialog_scale.
                Vector3 screen_pos = props.pos / Config.gui_manager.current_scale;
                if (props.side == UIAnchor.Side.Center)
                {
                    screen_pos.x += (float)(Screen.width / 2);
                    screen_pos.y += (float)(Screen.height / 2);
                }
                screen_pos.x += props.margin.x / Config.gui_manager.current_scale * dialog_scale;
                screen_pos.y += props.margin.y / Config.gui_manager.current_scale * dialog_scale;
                Ray ray = gui_camera.ScreenPointToRay(screen_pos);
                float distance = 100f;
                // If the ray misses the plane, the object keeps its old position. On a hit, z is
                // taken from the stored position.
                if (plane.Raycast(ray, out distance))
                {
                    Vector3 point = ray.GetPoint(distance);
                    point.z = props.pos.z;
                    target.position = point;
                }
            }
        }
        // After removal, the camera is enabled only while objects remain.
        foreach (object current in removed)
        {
            objects.Remove(current);
        }
        ((Behaviour)gui_camera).enabled = objects.Count > 0;
    }

    private void SetLayerRecursively(GameObject obj, int newLayer) {
        obj.layer = newLayer;
        foreach (Transform transform in obj.transform)
        {
            this.SetLayerRecursively(((Component)transform).gameObject, newLayer);
        }
    }
}
