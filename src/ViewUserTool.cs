/// <summary>
/// Handles a click in view mode: drops the previous selection, then looks for a unit under the
/// mouse, falling back to the object at the clicked cell, and selects it only if it is not natural
/// and its execute_view_tool returns true.
/// </summary>
public class ViewUserTool : ObjectSelectTool
{

    public ViewUserTool(): base()
    {
    }
    
    public override void process_click(float x, float y){
        unselect_object();
        
        ObjectBase obj = field.get_unit_at_mouse();
        
        if (obj == null)
            obj = field.get_object_at(x, y, true);
            
        if (obj != null && !obj.is_natural && obj.execute_view_tool())
        {
            obj.on_select(this);
            _last_obj = obj;
        }
    }
}
