/*
 * Uses the same shadow as AncientRuin1: a fixed style, a footprint scaled by 1.2, and a 3.2 X
 * offset.
 */
using UnityEngine;

public class AncientRuin2 : NatureObjectBase 
{
	protected override Vector2 shadow_style
	{
		get
		{
			return new Vector2(2f, 5f);
		}
	}
	
	public override Vector3 shadow_size
	{
		get
		{
			// The Y extent stays zero; only width and depth on the ground are sized.
			return 
				new Vector3(width * Config.CELL_SIZE * 1.2f, 0.0f, height * Config.CELL_SIZE * 1.2f);
		}
	}
	
	public override Vector2 shadow_margin
	{
		get
		{
			return new Vector2(3.2f, 0.0f);
		}
	}
}
