/*
 * Basic selection. A click clears the previous selection and, for a player user, selects the
 * object at the cell if its execute_tool returns true, keeping it in _last_obj for subclasses and
 * target_object.
 */
using UnityEngine;

public class ObjectSelectTool : BaseTool
{
	protected ObjectBase _last_obj;
	
	protected GameObject _clone_obj;



    public override void process_move(int x, int y)
    {
    }

	public override void process_click(float x, float y)
	{
		unselect_object();
		if (Config.is_player_user())
		{
			ObjectBase clicked_obj = Config.field.get_object_at(x, y, true);
			if (clicked_obj != null)
			{
				if (clicked_obj.execute_tool())
				{
					clicked_obj.on_select(this);
					_last_obj = clicked_obj;
				}
			}
		}
	}

	protected virtual Color color
	{
		get { return Color.cyan; }
	}

	protected virtual bool is_valid_object(BuildingBase obj)
	{
		return true;
	}

	

	/// <summary>
	/// on_deselect receives this tool before the reference is dropped.
	/// </summary>
	protected virtual void unselect_object()
	{
		if (_last_obj)
		{
			_last_obj.on_deselect(this);
			_last_obj = null;
		}
	}

    public override void process_destroy()
	{
		unselect_object();
    }
	
	public override ObjectBase target_object 
	{
		get
		{
			return _last_obj;
		}
	}
}
