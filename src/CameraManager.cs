/*
 * Switches between several camera controllers, each limited to fixed movement bounds set up in
 * Start. Setting current_cam finds the ground point under the screen centre using the old camera,
 * then activates the new camera with its bounds and moves it to that point. It also deactivates
 * the other cameras and saves the index to settings. read_settings and next_cam both go through
 * this setter.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public CameraController[] cameras;
    private int cur_cam;

    private Bounds[] bounds;
    
    void Start()
    {   
        // bounds[i] pairs with cameras[i]; five entries are defined here.
        bounds = new Bounds[5];        
        bounds[0] = new Bounds(new Vector3(215, -120, 215), new Vector3(615, 100, 615));
		bounds[1] = new Bounds(new Vector3(220, -120, 220), new Vector3(425, 100, 425));
        bounds[2] = new Bounds(new Vector3(200, -120, 200), new Vector3(605, 100, 605));
        bounds[3] = new Bounds(new Vector3(180, -120, 180), new Vector3(570, 100, 570));
        bounds[4] = new Bounds(new Vector3(190, -120, 190), new Vector3(395, 100, 395));        
        Config.camera_manager = this;
        cameras[0].activate(bounds[0]);
        cur_cam = 0;
    }

    public void toggle_cam(bool enabled){
        cameras[current_cam].toggle_cam(enabled);
    }

    public int current_cam
    {
        get { return cur_cam; }
        set 
        {
            // Out-of-range values, such as a stored 7 with three cameras, are ignored and leave
            // the current camera active.
            if (value >= 0 && value < cameras.Length)
            {   
                Plane plane = new Plane(Vector3.up, Vector3.zero);
                // This is measured before cur_cam changes, so the point comes from the old camera,
                // projected onto the y = 0 plane.
                Vector3 last_point = cameras[cur_cam].ray_on_plane(new Vector3((float)Screen.width * 0.5f, (float)Screen.height * 0.5f), plane);

                cur_cam = value;
                for (int i = 0; i < cameras.Length; i++ )
                {
                    if (i == cur_cam)
                    {
                        cameras[i].activate(bounds[i]);
                        cameras[i].instatn_move(last_point);
                        SettingsManager.write_int("selected_camera", i);
                    }
                    else
                    {
                        cameras[i].deactivate();
                    }
                }
            }
        }
    }

    public string current_cam_name
    {
        get { return cameras[cur_cam].camera_name; }
    }

    public void read_settings()
    {
        int tmp = SettingsManager.read_int("selected_camera", 0);
        current_cam = tmp;
    }

    public void next_cam()
    {
        int next_cam = current_cam + 1;
        // The index wraps around: with three cameras, index 2 moves to 0.
        if (next_cam >= cameras.Length) next_cam = 0;
        current_cam = next_cam;
    }
}
