/*
 * Gives a nature object the default cone shadow, sized at 1.15 times its cell footprint times
 * base_class.scale, so one cell at scale 2 gives 2.3 cells.
 */
using UnityEngine;

public class NySpruce : NatureObjectBase
{
	protected override Vector2 shadow_style
	{
		get
		{
			return BuildingShadowManager.DEFAULT_CONE; 			
		}
	}
	
	public override Vector3 shadow_size
	{
		get
		{ 
			float scale = base_class.scale;
			return new Vector3(width * Config.CELL_SIZE * 1.15f * scale, 0, height * Config.CELL_SIZE * 1.15f * scale);
		}
	}
	
	public override Vector2 shadow_margin
	{
		get
		{
			return new Vector2(1.6000001f, -0.2f);
		}
	}
}
