/*
 * Customizes a nature object's shadow with a fixed style vector, extents of 1.4 times its cell
 * footprint, and a fixed offset.
 */
using UnityEngine;

public class Meteor : NatureObjectBase
{
	protected override Vector2 shadow_style
	{
		get
		{
			return new Vector2(3.0f, 5.0f);
		}
	}
	
	public override Vector3 shadow_size
	{
		get
		{ 
			return new Vector3(width * Config.CELL_SIZE * 1.4f, 0, height * Config.CELL_SIZE * 1.4f);
		}
	}
	
	public override Vector2 shadow_margin
	{
		get
		{
			return new Vector2(-0.3f, -0.2f);
		}
	}
}
