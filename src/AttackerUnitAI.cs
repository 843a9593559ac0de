// Attacker unit or hero: goes for the defenders in the order of its priorities; a wall on the way is
// attacked first (UnitBase.analize_path), then it returns to its primary target.
public class AttackerUnitAI : AIBase
{
	public AttackerUnitAI(UnitBase unit) : base(unit)
	{
	}

	protected override void think()
	{
		if (!have_target())
		{
			if (!primary_target)
			{
				primary_target = find_target();
			}
			current_target = primary_target;
		}
		if (have_target() && !can_attack)
		{
			chase(current_target);
		}
	}

	protected override ObjectBase find_target()
	{
		bool any_target;
		ObjectBase target = Config.object_manager.get_target_with_priority(_owner, out any_target);
		// no priorities: anyone will do
		if (!target && any_target)
		{
			target = best_target(enemies);
		}
		return target;
	}
}
