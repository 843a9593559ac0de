/*
 * Gives this nature object a fixed shadow style, a shadow 1.2 times its cell footprint, and a
 * fixed 3.2 X offset.
 */
using UnityEngine;

public class AncientRuin1 : NatureObjectBase 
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
			// Example: a 2-by-3 object with CELL_SIZE 1 gets a 2.4 by 3.6 shadow.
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
