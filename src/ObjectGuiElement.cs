/*
 * Pins a GUI element to a world transform: each LateUpdate projects the transform's position to
 * the screen, converts it into GUI container units and places the element there. The element
 * destroys itself once the transform is gone. init binds the object or transform first, and
 * subclasses can change the tracked point through obj_position.
 */
using UnityEngine;

public class ObjectGuiElement : BaseGuiElement
{
    protected ObjectBase _object;
    protected Transform _tracked_transform;

    public virtual void init(ObjectBase obj)
    {
        this._object = obj;
        this._tracked_transform = obj.object_transform;
    }

    public virtual void init(Transform trans)
    {
        this._tracked_transform = trans;
    }

    public virtual void refresh()
    {
    }

    public virtual void LateUpdate()
    {
        if (!(bool) ((Object) this._tracked_transform))
            this.close();
        else
            this.snap_to_transform();
    }

    protected virtual void snap_to_transform()
    {
        // Screen pixels are multiplied by the GUI scale and then divided by the container's scale
        // on each axis to give local GUI coordinates; depth is dropped.
        Vector2 vector2 = Camera.main.WorldToScreenPoint(this.obj_position) * Config.gui_manager.current_scale;
        Vector3 localScale = Config.gui_manager.game_container.localScale;
        Vector3 vector3 = new Vector3(vector2.x / localScale.x, vector2.y / localScale.y, 0.0f);
        this.cachedTransform.localPosition = vector3;
    }

    protected virtual Vector3 obj_position
    {
        get
        {
            return this._tracked_transform.position;
        }
    }

    public virtual void close()
    {
        Object.Destroy((Object) this.gameObject);
    }
}
