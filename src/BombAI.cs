// Bomber, a wall breaker: heads for a building so that a wall on the way becomes its target
// (UnitBase.analize_path); with no wall on the way it tries a farther building, and when none is left
// no_targets is set for all bombers (until Scene loads a field) and the usual rules apply.
public class BombAI : AttackerUnitAI
{
	public static bool no_targets;

	public BombAI(HumanBomber unit) : base(unit)
	{
	}

	protected override void think()
	{
		base.think();
		if (no_targets || !can_attack || current_target.is_wall)
		{
			return;
		}

		float sqr_dist = (current_target.object_transform.position - _owner.object_transform.position).sqrMagnitude;
		ObjectBase next = Config.object_manager.get_target_for_wallbraker(_owner, sqr_dist);
		if (next)
		{
			current_target = primary_target = next;
			chase(next);
		}
		else
		{
			no_targets = true;
		}
	}

	protected override ObjectBase find_target()
	{
		return no_targets ? base.find_target() : Config.object_manager.get_target_for_wallbraker(_owner, 0);
	}
}
