/*
 * Once materials load, flattens the child named bar, and sizes the building's shadow from its cell
 * footprint.
 */
using UnityEngine;

public class HumanStorageBuildsite : BuildingBase
{
	private Transform _bar_transform;

	public override void on_materials_loaded()
	{
		base.on_materials_loaded();

		_bar_transform = _prefab.FindChild("bar");
		// A z scale of 0 collapses the bar along its depth axis.
		_bar_transform.localScale = new Vector3(1.0f, 1.0f, 0);
	}

	public override Vector3 shadow_size
	{
		get
		{
			// A 2 by 2 footprint yields shadow extents of 1.8 cells on each side.
			return new Vector3(width * Config.CELL_SIZE * 0.9f, 0.0f, height * Config.CELL_SIZE * 0.9f);
		}
	}

	public override Vector2 shadow_margin
	{
		get
		{
			return new Vector2(0.7f, -0.71f);
		}
	}
}
