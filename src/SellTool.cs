/*
 * A click removes the selected object from the field after destroying _clone_obj; with nothing
 * selected, a click does nothing.
 */
using UnityEngine;

public class SellTool : ObjectSelectTool
{

    public override void process_click(float x, float y)
    {
        if (_last_obj != null)
        {
            Destroy(_clone_obj);
			Config.field.remove_object(_last_obj);
        }
    }
    
    protected override Color color
    {
        get { return Color.red; }
    }
}
