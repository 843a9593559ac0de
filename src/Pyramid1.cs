/*
 * Customizes a nature object's shadow with a fixed style vector, extents of 1.11 times its cell
 * footprint, and a small fixed offset.
 */
using UnityEngine;

public class Pyramid1 : NatureObjectBase
{
	protected override Vector2 shadow_style
	{
		get
		{
			return new Vector2(1.0f, 5.0f);
		}
	}
	
	public override Vector3 shadow_size
	{
		get
		{ 
			return new Vector3(width * Config.CELL_SIZE * 1.11f, 0, height * Config.CELL_SIZE * 1.11f);
		}
	}
	
	public override Vector2 shadow_margin
	{
		get
		{
			return new Vector2(-0.05f,  0.05f);
		}
	}
}
