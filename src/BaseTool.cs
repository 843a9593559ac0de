/*
 * Base class for input tools. Every handler is an empty virtual method, so a subclass overrides
 * only the events it uses. Shared helpers give access to the current field and to Unity object
 * destruction.
 */
using System.Collections;
using UnityEngine;

public class BaseTool
{

    public string name;

    /// <summary>
    /// BaseTool does not derive from UnityEngine.Object, so these wrappers give subclasses the
    /// Unity-style Destroy calls.
    /// </summary>
    protected static void Destroy(Object obj) { Object.Destroy(obj); }
    protected static void DestroyImmediate(Object obj) { Object.DestroyImmediate(obj); }

    public virtual void process_click(float x, float y)
    {
    }

    public virtual bool can_drag
    {
        get
        {
            return true;
        }
    }

    public virtual void process_mouse_down(float x, float y)
    {

    }

    public virtual void process_mouse_up(float x, float y)
    {

    }

    public virtual void process_right_click(int x, int y)
    {

    }

    public virtual void process_move(int x, int y)
    {
    }

    public virtual void process_float_move(float x, float y)
    {
    }

    public virtual void init(Baseclass sub_tool, Hashtable prms = null)
    {

    }

    public virtual void process_destroy()
    {

    }

    public virtual void update()
    {

    }

    public virtual void process_ctrl_left_mouse_down(float x, float y)
    {

    }

    public virtual void process_left_mouse_up(float x, float y)
    {

    }

    public virtual void process_ctrl_hold()
    {

    }

    public virtual void process_mouse_under_gui()
    {

    }

    public virtual void force_move(int x, int y)
    {

    }

    /// <summary>
    /// Uses the play-mode field while the game is running, and the editor's field otherwise.
    /// </summary>
    protected virtual Field field
    {
        get
        {
            return EditorApplication.isPlaying ? Config.field : EditorConfig.field;
        }
    }

    public virtual void process_zoom()
    {

    }

    public virtual ObjectBase target_object
    {
        get
        {
            return null;
        }
    }

}
