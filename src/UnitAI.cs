using UnityEngine;

// Defender unit: guards its post, attacks the attackers that come within its aggression radius of it
// or of the post, follows them while they stay near the post and walks back when none is left.
public class UnitAI : AIBase
{
	private Vector3 _start_position;

	public UnitAI(UnitBase unit) : base(unit)
	{
		_start_position = unit.object_transform.position;
	}

	public void set_start_position(Vector3 position)
	{
		_start_position = position;
	}

	protected override void think()
	{
		if (have_target() && !in_range(current_target) && !near_post(current_target, _owner.attributes.range.value))
		{
			current_target = null;
		}

		base.think();

		if (!have_target() && !_unit.is_moving && (_unit.object_transform.position - _start_position).sqrMagnitude > Config.CELL_SIZE * Config.CELL_SIZE)
		{
			_unit.go_to(_start_position);
		}
	}

	protected override bool in_reach(ObjectBase obj)
	{
		return base.in_reach(obj) || near_post(obj, 0);
	}

	private bool near_post(ObjectBase obj, float extra)
	{
		float reach = Mathf.Max(_owner.attributes.agr_radius.value, _owner.attributes.range.value) + extra;
		return ObjectBase.sqr_distance_to_target(_start_position, obj) <= reach * reach;
	}
}
