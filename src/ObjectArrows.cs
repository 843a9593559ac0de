/*
 * Keeps an arrow sprite over a tracked object, sized as a square from the object's width, and
 * closes itself once the object is gone.
 */
using UnityEngine;

public class ObjectArrows : ObjectGuiElement
{
    public UISprite arrows;

    public override void LateUpdate()
    {
        if (!(bool) ((Object) this._object))
        {
            this.close();
        }
        else
        {
            base.LateUpdate();
            this.arrows.width = 70 + this._object.width * Config.CELL_SIZE * 6;
            this.arrows.height = 70 + this._object.width * Config.CELL_SIZE * 6;
        }
    }
}
